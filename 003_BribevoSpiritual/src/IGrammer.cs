using System;
using Bribevo.Iteration;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// A rule that runs itself with its own skipper.
	/// </summary>
	public interface IGrammer<T, A> : IRule<T, A>
		where T : IEquatable<T>
		where A : class
	{
		RuleResult<T> Run(IBidirectionalIterator<T> it, RuleContext<T, A> context);
	}
}
