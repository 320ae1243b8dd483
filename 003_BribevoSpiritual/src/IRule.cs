using System;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// Anything that carries a rule function: holders, references, convertible rules and grammars.
	/// </summary>
	public interface IRule<T, A>
		where T : IEquatable<T>
		where A : class
	{
		Rules<T, A>.RuleFunc Rule { get; }
	}
}
