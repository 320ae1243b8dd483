/*
 * Combinators that build new rule functions from existing ones; each function takes an iterator, a
 * context and a skip function and returns a result whose Iterator marks where matching ended.
 * Alternatives and lookaheads run their first branch on a copy, so a failed or discarded attempt
 * leaves the caller's position for the next step. Sequence and repetition continue from a copy of
 * the previous result's end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Bribevo.Iteration;
using Iter = Bribevo.Iteration;
using Spirit = Bribevo.Spiritual;


namespace Bribevo.Spiritual.Auxiliaries
{
	public static class RuleExpression
	{
		public static Rules<T, A>.RuleFunc Act<T, A>(this Rules<T, A>.RuleFunc inner, Action<A> action)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				var r = inner(i, c, s);
				if(r.Match)
					action(c.Argument);
				return r;
			};
		}


		public static Rules<T, A>.RuleFunc Act<T, A>(this Rules<T, A>.RuleFunc inner, Action<A, T> action)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				// Copied and skipped before the match so the action sees the first element
				// consumed, not skipped white space or the one after it.
				var orig_i = s(i.Copy(), c);

				var r = inner(i, c, s);
				if(r.Match)
					action(c.Argument, orig_i.Current);

				return r;
			};
		}


		public static Rules<T, A>.RuleFunc Act<T, A, V>(this Rules<T, A>.RuleFunc inner, Action<A, V> action, Func<IEnumerable<T>, V> conv)
			where T : IEquatable<T>
			where A : class
		{
			Contract.Requires<ArgumentNullException>(action != null, "action", "action != null");
			Contract.Requires<ArgumentNullException>(conv != null, "conv", "conv != null");

			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				var orig_i = s(i.Copy(), c);

				var result = inner(i, c, s);
				// Any exception from conv or from the action turns the match into a failure at i,
				// so a converter or filter can reject a value by throwing. The value is built from
				// the elements running from the skipped start up to the match end.
				if(result.Match) try {
					action(c.Argument, conv(orig_i.ToEnumerable(result.Iterator)));
				} catch(Exception) {
					return Rules<T, A>._False(i);
				}

				return result;
			};
		}


		public static Rules<T, A>.RuleFunc And<T, A>(this Rules<T, A>.RuleFunc left, Rules<T, A>.RuleFunc right)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				// Left runs on a copy and right restarts from the same position, so both must
				// match there. The result and its end come from right alone, and left's actions
				// still run.
				var orig_i = i.Copy();

				var result = left(orig_i, c, s);

				if(result.Match)
					result = right(i, c, s);

				return result;
			};
		}


		public static Rules<T, A>.RuleFunc Or<T, A>(this Rules<T, A>.RuleFunc left, Rules<T, A>.RuleFunc right)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				// Left runs on a copy so that, when it fails, right still starts at the original
				// position. The first branch that matches wins, even if right would match more.
				var orig_i = i.Copy();

				var result = left(orig_i, c, s);

				if(!result.Match)
					return right(i, c, s);

				return result;
			};
		}


		public static Rules<T, A>.RuleFunc Pipe<T, A>(this Rules<T, A>.RuleFunc left, Rules<T, A>.RuleFunc right)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				var r1 = left(i, c, s);
				if(!r1.Match)
					return r1;

				// Right starts on a copy of where left ended, and a failure of either is returned
				// as it is.
				return right(r1.Iterator.Copy(), c, s);
			};
		}


		public static Rules<T, A>.RuleFunc OneOrMore<T, A>(this Rules<T, A>.RuleFunc inner)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				// If the first attempt fails, that failure is returned. Otherwise repetition
				// continues from each match's end and the last success is kept, so three matches
				// return the third one's end.
				var prev = inner(i, c, s);
				var r = prev;
				while(r.Match) {
					prev = r;
					r = inner(r.Iterator.Copy(), c, s);
				}

				return prev;
			};
		}


		[Pure]
		public static Rules<T, A>.RuleFunc ZeroOrMore<T, A>(this Rules<T, A>.RuleFunc inner)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				// Starting from an empty success means that zero matches still succeed at i.
				var prev = Rules<T, A>._True(i);
				var r = prev;
				while(r.Match) {
					prev = r;
					r = inner(r.Iterator.Copy(), c, s);
				}

				return prev;
			};
		}


		[Pure]
		public static Rules<T, A>.RuleFunc ZeroOrOne<T, A>(this Rules<T, A>.RuleFunc inner)
			where T : IEquatable<T>
			where A : class
		{
			return delegate(Iter::IBidirectionalIterator<T> i, Spirit::RuleContext<T, A> c, Rules<T, A>.SkipFunc s) {
				var orig_i = i.Copy();

				var r = inner(orig_i, c, s);

				// On failure the result is an empty success at i, since the attempt ran on a copy.
				return r.Match ? r : Rules<T, A>._True(i);
			};
		}
	}
}
