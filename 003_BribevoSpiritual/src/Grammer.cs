/*
 * Generic form of the grammar base: a subclass must set Rule before Run, which falls back to
 * NoSkip when Skipper is null. Calls made through IRule use whatever skip function the caller
 * passes.
 */
using System;
using System.Diagnostics.Contracts;
using Iteration = Bribevo.Iteration;


namespace Bribevo.Spiritual
{
	public abstract class Grammer<T, A>
		: Rules<T, A>
		, IGrammer<T, A>
		where T : IEquatable<T>
		where A : class
	{
		public IRule<T, A> Rule { get; protected set; }

		public SkipFunc Skipper { get; set; }


		public RuleResult<T> Run(Iteration::IBidirectionalIterator<T> it, RuleContext<T, A> context)
		{
			return Rule.Rule(it, context, Skipper ?? Rules<T, A>.NoSkip);
		}


		Rules<T, A>.RuleFunc IRule<T, A>.Rule { get { return Rule.Rule; } }
	}
}
