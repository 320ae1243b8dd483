/*
 * Base for grammars over characters: a subclass sets Rule, and Run applies it with Skipper, or
 * with NoSkip when no skipper is set.
 */
using System.Diagnostics.Contracts;
using Iteration = Bribevo.Iteration;


namespace Bribevo.Spiritual
{
	public abstract class CharGrammer<A>
		: CharRules<A>
		, IGrammer<char, A>
		where A : class
	{
		public IRule<char, A> Rule { get; protected set; }

		public SkipFunc Skipper { get; set; }


		public RuleResult<char> Run(Iteration::IBidirectionalIterator<char> it, RuleContext<char, A> context)
		{
			return Rule.Rule(it, context, Skipper ?? Rules<char, A>.NoSkip);
		}


		Rules<char, A>.RuleFunc IRule<char, A>.Rule { get { return Rule.Rule; } }
	}
}
