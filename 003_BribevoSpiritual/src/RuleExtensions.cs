/*
 * Extension methods that wrap RuleExpression combinators in RuleHolder objects, adapt plain rules
 * into value-converting rules, and run a rule or grammar over an iterable. Both Run overloads
 * build a RuleContext from the iterable's begin and end plus the caller's argument, then start
 * matching on a copy of its First.
 */
using System;
using System.Linq;
using System.Diagnostics.Contracts;

using Bribevo.Iteration;
using Bribevo.Linq;
using Core = Bribevo.Spiritual.Auxiliaries.RuleExpression;


namespace Bribevo.Spiritual
{
	public static class RuleExtensions
	{
		public static ValueConvertibleRule<V, T, A> Filter<V, T, A>(this ValueConvertibleRule<V, T, A> rule, Func<V, bool> filter)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(rule != null, "rule", "rule != null");
			Contract.Requires<ArgumentNullException>(filter != null, "filter", "filter != null");

			// Rejection is signalled only by throwing; RuleExpression's converting Act turns an
			// exception from its action into a failed match.
			return rule[(a, v) => {
				if(!filter(v)) throw new Exception();
			}];
		}


		/// <summary>
		/// These three wrap the matching RuleExpression combinator around inner's function and
		/// return it as a new RuleHolder; inner itself is left unchanged.
		/// </summary>
		public static RuleHolder<T, A> OneOrMore<T, A>(this IRule<T, A> inner)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(inner != null, "inner", "inner != null");

			return new RuleHolder<T, A>(Core.OneOrMore(inner.Rule));
		}


		public static RuleHolder<T, A> ZeroOrMore<T, A>(this IRule<T, A> inner)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(inner != null, "inner", "inner != null");

			return new RuleHolder<T, A>(Core.ZeroOrMore(inner.Rule));
		}


		public static RuleHolder<T, A> ZeroOrOne<T, A>(this IRule<T, A> inner)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(inner != null, "inner", "inner != null");

			return new RuleHolder<T, A>(Core.ZeroOrOne(inner.Rule));
		}


		public static ValueConvertibleRule<V, T, A> ToConvertible<V, T, A>(this IRule<T, A> inner, Func<System.Collections.Generic.IEnumerable<T>, V> conv)
			where T : IEquatable<T>
			where A : class
		{
			ValueConvertibleRule<V, T, A> rule;

			// A rule that already converts to V is returned as it is and conv is ignored, so its
			// earlier converter stays in force.
			if(inner is ValueConvertibleRule<V, T, A>)
				rule = inner as ValueConvertibleRule<V, T, A>;
			else
				rule = new ValueConvertibleRule<V, T, A>(inner, conv);

			return rule;
		}


		public static ValueConvertibleRule<string, char, A> ToConvertible<A>(this IRule<char, A> inner)
			where A : class
		{
			ValueConvertibleRule<string, char, A> rule;

			if(inner is ValueConvertibleRule<string, char, A>)
				rule = inner as ValueConvertibleRule<string, char, A>;
			else
				rule = new ValueConvertibleRule<string, char, A>(inner, x => x.Stringize());

			return rule;
		}


		public static ValueConvertibleRule<V, char, A> ToConvertible<V, A>(this IRule<char, A> inner, Func<string, V> conv)
			where A : class
		{
			ValueConvertibleRule<V, char, A> rule;

			if(inner is ValueConvertibleRule<V, char, A>)
				rule = inner as ValueConvertibleRule<V, char, A>;
			else
				rule = new ValueConvertibleRule<V, char, A>(inner, x => conv(x.Stringize()));

			return rule;
		}


		public static RuleResult<T> Run<T, A>(this IGrammer<T, A> grammer, IIterable<IBidirectionalIterator<T>> iterable, A arg)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(grammer != null, "grammer", "grammer != null");
			Contract.Requires<ArgumentNullException>(iterable != null, "iterable", "iterable != null");

			// Parsing starts on a copy of the context's begin, so First itself never moves.
			var context = new RuleContext<T, A>(iterable.Begin(), iterable.End(), arg);
			// The grammar's own Skipper applies here; the rule overload below takes its skip
			// function as a parameter instead.
			return grammer.Run(context.First.Copy(), context);
		}


		public static RuleResult<T> Run<T, A>(this IRule<T, A> rule, IIterable<IBidirectionalIterator<T>> iterable, A arg, Rules<T, A>.SkipFunc skip = null)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(rule != null, "rule", "rule != null");
			Contract.Requires<ArgumentNullException>(iterable != null, "iterable", "iterable != null");

			var context = new RuleContext<T, A>(iterable.Begin(), iterable.End(), arg);
			// With no skip function given, the rule runs with NoSkip, so no skipping is applied.
			return rule.Rule(context.First.Copy(), context, skip ?? Rules<T, A>.NoSkip);
		}
	}
}
