/*
 * Builds generic parser combinators over a bidirectional iterator. A rule is a RuleFunc that
 * receives an iterator, a RuleContext carrying the input's First and Last positions plus an
 * argument of type A, and a skipper. Most rules first pass the iterator through the skipper, then
 * test Current and call MoveNext, returning a RuleResult that holds the reached position and a
 * success flag. CreateContext prepares the context from an iterable, and NoSkip or SkipIf supply
 * skippers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S = System.Diagnostics.Contracts.__ContractsRuntime;
using Bribevo.Iteration;

namespace Bribevo.Spiritual
{
    public class Rules<T, A>
        where T : IEquatable<T>
        where A : class
    {
        /// <summary>
        /// The skippers in this class return the iterator they were given, either left where it was
        /// or advanced in place.
        /// </summary>
        public delegate IBidirectionalIterator<T> SkipFunc(IBidirectionalIterator<T> it, RuleContext<T, A> context);
        public delegate RuleResult<T> RuleFunc(
            IBidirectionalIterator<T> it, RuleContext<T, A> context, SkipFunc skipper);

        public static readonly SkipFunc NoSkip = (i, c) => i;
        /// <summary>
        /// Consumes exactly one element after skipping; at the end of input it fails without
        /// moving.
        /// </summary>
        public static readonly RuleHolder<T, A> Any =
            new RuleHolder<T, A>((i, c, s) =>
            {
                i = s(i, c);
                if (!i.Equals(c.Last))
                {
                    i.MoveNext();
                    return _True(i);
                }
                return _False(i);
            });

        /// <summary>
        /// Succeeds without skipping or consuming anything: an empty match.
        /// </summary>
        public static readonly RuleHolder<T, A> Epsilon =
            new RuleHolder<T, A>((i, c, _) => _True(i));

        /// <summary>
        /// After skipping, a position that is no longer InRange also counts as the end.
        /// </summary>
        public static readonly RuleHolder<T, A> EndOfSource =
            new RuleHolder<T, A>((i, c, s) => 
            {
                i = s(i, c);
                return _Result(i, !i.InRange || i.Equals(c.Last));
            });

        public static readonly RuleHolder<T, A> Fail =
            new RuleHolder<T, A>((i, c, _) => _False(i));

        internal static RuleResult<T> _True(IBidirectionalIterator<T> it)
        {
            return new RuleResult<T>(it, true);
        }
        
        internal static RuleResult<T> _False(IBidirectionalIterator<T> it)
        {
            return new RuleResult<T>(it, false);
        }

        internal static RuleResult<T> _Result(IBidirectionalIterator<T> it, bool result)
        {
            return new RuleResult<T>(it, result);
        }

        /// <summary>
        /// Compares on a copy, so on failure the returned iterator sits at the first mismatch, and
        /// an empty expected sequence succeeds at the starting position.
        /// </summary>
        internal static RuleResult<T> _SeqEq<X>(
            IBidirectionalIterator<T> first, IBidirectionalIterator<T> last, X expected)
            where X : IEnumerable<T>
        {
            var cp = Utility.Copy(first);
            foreach (var v in expected)
            {
                if (cp.Equals(last) || !cp.Current.Equals(v)) return _False(cp);
                cp.MoveNext();
            }
            return _True(cp);
        }
        internal static RuleFunc _Eq(T value)
        {
            return (i, c, s) =>
            {
                i = s(i, c);
                if (!i.Equals(c.Last) && i.Current.Equals(value))
                {
                    i.MoveNext();
                    return _True(i);
                }
                return _False(i);
            };
        }
        /// <summary>
        /// Advances the skipped iterator itself, so a partial match fails with progress kept:
        /// values "abc" against input "abx" fail with the iterator at the 'x'. Empty values succeed
        /// after skipping alone.
        /// </summary>
        internal static RuleFunc _Eq(IEnumerable<T> values)
        {
            return (i, c, s) =>
            {
                i = s(i, c);
                foreach (var v in values)
                {
                    if (i.Equals(c.Last) || !i.Current.Equals(v)) return _False(i);
                    i.MoveNext();
                }
                return _True(i);
            };
        }

        /// <summary>
        /// Advances the given iterator in place while pred holds, stopping at Last so the skip
        /// never runs past the input.
        /// </summary>
        public static SkipFunc SkipIf(Func<T, bool> pred)
        {
            S.Requires<ArgumentNullException>(pred != null, "pred", "pred != null");
            return (i, c) =>
            {
                while (!i.Equals(c.Last) && pred(i.Current)) i.MoveNext();
                return i;
            };
        }

        public static RuleHolder<T, A> Eq(T value)
        {
            return new RuleHolder<T, A>(_Eq(value));
        }

        public static RuleHolder<T, A> Case(params T[] values)
        {
            return new RuleHolder<T, A>((i, c, s) =>
            {
                i = s(i, c);
                // An empty values array never matches; otherwise one element equal to any entry is
                // consumed.
                if (!i.Equals(c.Last) && values.Any(v => i.Current.Equals(v)))
                {
                    var x = i.Current;
                    if (Array.Exists(values, v => x.Equals(v)))
                    {
                        i.MoveNext();
                        return _True(i);
                    }
                }
                return _False(i);
            });
        }

        public static RuleHolder<T, A> Eq(IEnumerable<T> values)
        {
            S.Requires<ArgumentNullException>(values != null, "values", "values != null");
            return new RuleHolder<T, A>(_Eq(values));
        }

        public static RuleHolder<T, A> If(Func<T, bool> predicate)
        {
            S.Requires<ArgumentNullException>(predicate != null, "predicate", "predicate != null");
            return new RuleHolder<T, A>((i, c, s) =>
            {
                i = s(i, c);
                if (!i.Equals(c.Last) && predicate(i.Current))
                {
                    i.MoveNext();
                    return _True(i);
                }
                return _False(i);
            });
        }

        /// <summary>
        /// Succeeds when at least min leading elements satisfy predicate; a max of -1 means no
        /// upper limit, and a min of 0 makes the rule always succeed.
        /// </summary>
        public static RuleHolder<T, A> While(
            Func<T, bool> predicate, int min = 1, int max = -1)
        {
            S.Requires<ArgumentOutOfRangeException>(0 <= min, null, "0 <= min");
            S.Requires<ArgumentOutOfRangeException>(max == -1 || min <= max, null, "max == -1 || min <= max");
            if (max == -1)
            {
                RuleFunc unbounded =
                    (i, c, s) => 
                    {
                        i = s(i, c);
                        int x = 0;
                        while (!i.Equals(c.Last) && predicate(i.Current))
                        {
                            i.MoveNext();
                            ++x;
                        }
                        return _Result(i, min <= x);
                    };
                return new RuleHolder<T, A>(unbounded);
            }
            else
            {
                RuleFunc bounded =
                    (i, c, s) => 
                    {
                        i = s(i, c);
                        int x = 0;
                        // Stops after max elements even when more would match: While(char.IsDigit,
                        // 1, 3) on "12345" consumes "123", succeeds and leaves "45".
                        for (; !i.Equals(c.Last) && predicate(i.Current) && x != max; ++x)
                            i.MoveNext();
                        return _Result(i, min <= x);
                    };
                return new RuleHolder<T, A>(bounded);
            }
        }

        public static RuleContext<T, A> CreateContext(IIterable<IBidirectionalIterator<T>> iterable, A arg)
        {
            S.Requires<ArgumentNullException>(iterable != null, "iterable", "iterable != null");
            // The context is built from the iterable's Begin and End positions together with arg.
            return new RuleContext<T, A>(iterable.Begin(), iterable.End(), arg);
        }

        public static RuleReference<T, A> NewRule()
        {
            return new RuleReference<T, A>();
        }
    }
}
