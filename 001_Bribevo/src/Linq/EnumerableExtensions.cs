/*
 * Adds LINQ-style helpers for IEnumerable sequences and arrays. Most of the code groups a sequence
 * into fixed-size blocks of one to ten items. Each arity has a BlockForEach overload that runs an
 * action per block and a BlockSelect overload that lazily projects each block, plus numbered twins
 * that first state Code Contracts preconditions; arities one to seven also have a BlockTie that
 * packs blocks into tuples. Every block path ends in one private iterator per arity, which pulls
 * items from a single enumerator and fills a short last block with a pad value. The remaining
 * helpers cover a two-step aggregate, endless cycling, emptiness and single-item tests, padding to
 * a multiple, first-match projection, string joining and dictionary building. There are no fields,
 * so no state is shared: iterator-based methods read the source only when enumerated, while
 * ForEach, Aggregate, DefaultIfEmpty and the tests read it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Bribevo.Linq
{
    /// <summary>
    /// Static container for extension methods. The unnumbered BlockForEach and BlockSelect names
    /// are overloaded only by the delegate type, so the number of lambda parameters picks the block
    /// size; for example, xs.BlockForEach((a, b) =&gt; ...) walks xs in pairs.
    /// </summary>
    public static class EnumerableExtensions
    {
        #region BlockForEach1
        /// <summary>
        /// A block size of one visits every item once, in order. No precondition is stated, so a
        /// null collection fails only when the foreach inside the iterator starts.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            BlockForEachIterator1(collection, action);
        }
        #endregion

        #region BlockSelect1
        /// <summary>
        /// Lazy one-item projection, equivalent to Select. Nothing is read from the collection
        /// until the result is enumerated, so a null collection fails at that later point rather
        /// than here.
        /// </summary>
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, R> selector)
        {
            return BlockSelectIterator1(collection, selector);
        }
        #endregion

        #region BlockTie
        /// <summary>
        /// Tuple.Create is passed as a method group, so the compiler binds its one-argument
        /// overload as the Func&lt;T, Tuple&lt;T&gt;&gt; selector. Each item becomes a one-element
        /// tuple, lazily.
        /// </summary>
        public static IEnumerable<Tuple<T>> BlockTie1<T>(this IEnumerable<T> collection)
        {
            return BlockSelectIterator1(collection, Tuple.Create);
        }
        #endregion

        #region method
        /// <summary>
        /// Same walk as BlockForEach with a one-parameter action, but the null checks are stated as
        /// contracts before any item is touched.
        /// </summary>
        public static void BlockForEach1<T>(this IEnumerable<T> collection, Action<T> action)
        {
            // Code Contracts precondition that names ArgumentNullException and the parameter name
            // as the failure for a null collection; the next line does the same for the action.
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator1(collection, action);
        }

        /// <summary>
        /// Shared eager body for both one-item ForEach entry points. It runs the action on each
        /// item before returning, and an exception from the action stops the walk at that item.
        /// </summary>
        static void BlockForEachIterator1<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (var item in collection)
            {
                action(item);
            }
        }

        /// <summary>
        /// Checked version of BlockSelect. The contracts are evaluated on the call itself, because
        /// this method is not an iterator; only the returned sequence is deferred.
        /// </summary>
        public static IEnumerable<R> BlockSelect1<T, R>(this IEnumerable<T> collection, Func<T, R> selector)
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator1(collection, selector);
        }

        /// <summary>
        /// Iterator block: the compiler turns it into a lazy sequence, so selector runs once per
        /// item as the consumer pulls, and enumerating the result twice runs it twice.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator1<T, R>(IEnumerable<T> collection, Func<T, R> selector)
        {
            foreach (var item in collection)
            {
                yield return selector(item);
            }
        }
        #endregion
        #region BlockForEach2
        /// <summary>
        /// Pairs up items: (x0,x1), (x2,x3) and so on. An odd-length input gets pad as the partner
        /// of its last item; pad defaults to default(T), which is 0 or null.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T> action, T pad = default(T))
        {
            BlockForEachIterator2(collection, action, pad);
        }
        #endregion

        #region BlockSelect2
        /// <summary>
        /// Lazy pairwise projection. For example, [1,2,3] with (a,b)=&gt;a+b and pad 0 yields 3,
        /// then 3 + 0 = 3.
        /// </summary>
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator2(collection, selector, pad);
        }
        #endregion

        #region BlockTie2
        /// <summary>
        /// Tuple.Create binds as the two-argument overload. For example, [1,2,3,4,5] with pad 0
        /// yields (1,2), (3,4), (5,0): three tuples, because ceil(5/2) = 3.
        /// </summary>
        public static IEnumerable<Tuple<T, T>> BlockTie2<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator2(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        /// <summary>
        /// Checked entry point for pairwise ForEach; after the contracts it shares the same
        /// iterator as the unchecked overload.
        /// </summary>
        public static void BlockForEach2<T>(this IEnumerable<T> collection, Action<T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator2(collection, action, pad);
        }

        /// <summary>
        /// A manual enumerator is used instead of foreach because each loop pass has to consume
        /// several items.
        /// </summary>
        static void BlockForEachIterator2<T>(this IEnumerable<T> collection, Action<T, T> action, T pad = default(T))
        {
            // The using block disposes the enumerator even when the action throws in mid-walk.
            using (var e = collection.GetEnumerator())
            {
                // Each pass starts a new block only if at least one item remains, so an empty
                // collection makes no call, and a full last block does not produce an all-pad
                // block.
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    // When the source ends here, pad fills the slot. Larger arities call MoveNext
                    // again after it has already returned false; this relies on the IEnumerator
                    // rule that MoveNext keeps returning false after the end, which also stops the
                    // outer while on the next check.
                    var item2 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2);
                }
            }
        }

        public static IEnumerable<R> BlockSelect2<T, R>(this IEnumerable<T> collection, Func<T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator2(collection, selector, pad);
        }

        /// <summary>
        /// Lazy version of the pair walk. The enumerator is created only on the first MoveNext of
        /// the result, and disposing the result early (for example through Take) runs the using
        /// block's Dispose.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator2<T, R>(IEnumerable<T> collection, Func<T, T, R> selector, T pad = default(T))
        {
            // The enumerator lives across yields, so one source enumeration feeds the whole
            // result. A second enumeration of the result opens a fresh enumerator on the source.
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    // Ternary order matters: MoveNext must succeed before Current is read, because
                    // Current is undefined once the source is exhausted.
                    var item2 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2);
                }
            }
        }
        #endregion
        #region BlockForEach3
        /// <summary>
        /// Triples: for [1,2,3,4] with pad 0 the action sees (1,2,3), then (4,0,0).
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator3(collection, action, pad);
        }
        #endregion

        #region BlockSelect3
        /// <summary>
        /// Lazy triple projection; the number of results is ceil(count/3), so seven items give
        /// three results, and the last uses two pads.
        /// </summary>
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator3(collection, selector, pad);
        }
        #endregion

        #region BlockTie3
        /// <summary>
        /// Groups items into three-element tuples; a two-item input gives a single tuple (x0, x1,
        /// pad).
        /// </summary>
        public static IEnumerable<Tuple<T, T, T>> BlockTie3<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator3(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        public static void BlockForEach3<T>(this IEnumerable<T> collection, Action<T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator3(collection, action, pad);
        }

        /// <summary>
        /// Same pattern as the pair walk, with one more slot. Once a slot gets pad, every later
        /// slot in that block also gets pad, because MoveNext stays false.
        /// </summary>
        static void BlockForEachIterator3<T>(this IEnumerable<T> collection, Action<T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    // Slots two and three each try one more item; for a last block holding a
                    // single item both fall to pad.
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3);
                }
            }
        }

        public static IEnumerable<R> BlockSelect3<T, R>(this IEnumerable<T> collection, Func<T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator3(collection, selector, pad);
        }

        /// <summary>
        /// Lazy triple iterator; selector runs only as the consumer pulls each block.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator3<T, R>(IEnumerable<T> collection, Func<T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    // After the source ends in the middle of a block this MoveNext is one of the
                    // repeat calls past the end; it returns false, and so does the outer while
                    // that follows.
                    var item3 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3);
                }
            }
        }
        #endregion
        #region BlockForEach4
        /// <summary>
        /// Blocks of four. For ten items with pad 0 the third block is (x8, x9, 0, 0).
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator4(collection, action, pad);
        }
        #endregion

        #region BlockSelect4
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator4(collection, selector, pad);
        }
        #endregion

        #region BlockTie4
        /// <summary>
        /// Four-element tuples; ceil(n/4) of them, with the last one padded.
        /// </summary>
        public static IEnumerable<Tuple<T, T, T, T>> BlockTie4<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator4(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        public static void BlockForEach4<T>(this IEnumerable<T> collection, Action<T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator4(collection, action, pad);
        }

        /// <summary>
        /// Eager walk in blocks of four; the action runs ceil(count/4) times.
        /// </summary>
        static void BlockForEachIterator4<T>(this IEnumerable<T> collection, Action<T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    // The fourth slot is the last read in the pass; the while test that follows
                    // then starts the next block or ends the walk.
                    var item4 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4);
                }
            }
        }

        public static IEnumerable<R> BlockSelect4<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator4(collection, selector, pad);
        }

        /// <summary>
        /// Lazy four-item iterator; same enumerator rules as the smaller arities.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator4<T, R>(IEnumerable<T> collection, Func<T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4);
                }
            }
        }
        #endregion
        #region BlockForEach5
        /// <summary>
        /// Blocks of five. Twelve items give three calls, the last being (x10, x11, pad, pad, pad).
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator5(collection, action, pad);
        }
        #endregion

        #region BlockSelect5
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator5(collection, selector, pad);
        }
        #endregion

        #region BlockTie5
        /// <summary>
        /// Five-element tuples, built through the five-argument Tuple.Create.
        /// </summary>
        public static IEnumerable<Tuple<T, T, T, T, T>> BlockTie5<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator5(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        public static void BlockForEach5<T>(this IEnumerable<T> collection, Action<T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator5(collection, action, pad);
        }

        /// <summary>
        /// Eager five-item walk; slots two to five fall back to pad once the source runs out.
        /// </summary>
        static void BlockForEachIterator5<T>(this IEnumerable<T> collection, Action<T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5);
                }
            }
        }

        public static IEnumerable<R> BlockSelect5<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator5(collection, selector, pad);
        }

        /// <summary>
        /// Lazy five-item iterator; the result has ceil(count/5) elements.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator5<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4, item5);
                }
            }
        }
        #endregion
        #region BlockForEach6
        /// <summary>
        /// Blocks of six items, padded at the end.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator6(collection, action, pad);
        }
        #endregion

        #region BlockSelect6
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator6(collection, selector, pad);
        }
        #endregion

        #region BlockTie6
        /// <summary>
        /// Six-element tuples; a single-item input gives (x0, pad, pad, pad, pad, pad).
        /// </summary>
        public static IEnumerable<Tuple<T, T, T, T, T, T>> BlockTie6<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator6(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        public static void BlockForEach6<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator6(collection, action, pad);
        }

        /// <summary>
        /// Eager six-item walk over one shared enumerator.
        /// </summary>
        static void BlockForEachIterator6<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5, item6);
                }
            }
        }

        public static IEnumerable<R> BlockSelect6<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator6(collection, selector, pad);
        }

        /// <summary>
        /// Lazy six-item iterator; disposing the result early also disposes the source enumerator.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator6<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4, item5, item6);
                }
            }
        }
        #endregion
        #region BlockForEach7
        /// <summary>
        /// Blocks of seven items, padded at the end.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator7(collection, action, pad);
        }
        #endregion

        #region BlockSelect7
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator7(collection, selector, pad);
        }
        #endregion

        #region BlockTie7
        /// <summary>
        /// Seven-element tuples: the largest arity that has a tuple form here.
        /// </summary>
        public static IEnumerable<Tuple<T, T, T, T, T, T, T>> BlockTie7<T>(this IEnumerable<T> collection, T pad = default(T))
        {
            return BlockSelectIterator7(collection, Tuple.Create, pad);
        }
        #endregion

        #region method
        public static void BlockForEach7<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator7(collection, action, pad);
        }

        /// <summary>
        /// Eager seven-item walk.
        /// </summary>
        static void BlockForEachIterator7<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5, item6, item7);
                }
            }
        }

        public static IEnumerable<R> BlockSelect7<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator7(collection, selector, pad);
        }

        /// <summary>
        /// Lazy seven-item iterator.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator7<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4, item5, item6, item7);
                }
            }
        }
        #endregion
        #region BlockForEach8
        /// <summary>
        /// Blocks of eight; there is no tuple variant at this size or above, only actions and
        /// selectors.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator8(collection, action, pad);
        }
        #endregion

        #region BlockSelect8
        /// <summary>
        /// Lazy eight-item projection; sixteen items give exactly two results, with no padding.
        /// </summary>
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator8(collection, selector, pad);
        }
        #endregion

        #region method8
        public static void BlockForEach8<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator8(collection, action, pad);
        }

        /// <summary>
        /// Eager eight-item walk.
        /// </summary>
        static void BlockForEachIterator8<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5, item6, item7, item8);
                }
            }
        }

        public static IEnumerable<R> BlockSelect8<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator8(collection, selector, pad);
        }

        /// <summary>
        /// Lazy eight-item iterator; same end-of-source rules as the smaller arities.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator8<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4, item5, item6, item7, item8);
                }
            }
        }
        #endregion
        #region BlockForEach9
        /// <summary>
        /// Blocks of nine items, padded at the end.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator9(collection, action, pad);
        }
        #endregion

        #region BlockSelect9
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator9(collection, selector, pad);
        }
        #endregion

        #region method9
        public static void BlockForEach9<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator9(collection, action, pad);
        }

        /// <summary>
        /// Eager nine-item walk; ten items give two calls, the second holding x9 followed by eight
        /// pads.
        /// </summary>
        static void BlockForEachIterator9<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    var item9 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5, item6, item7, item8, item9);
                }
            }
        }

        public static IEnumerable<R> BlockSelect9<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator9(collection, selector, pad);
        }

        /// <summary>
        /// Lazy nine-item iterator.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator9<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    var item9 = e.MoveNext() ? e.Current : pad;
                    yield return selector(item1, item2, item3, item4, item5, item6, item7, item8, item9);
                }
            }
        }
        #endregion
        #region BlockForEach10
        /// <summary>
        /// Blocks of ten, the largest size offered; the delegate takes ten T parameters.
        /// </summary>
        public static void BlockForEach<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            BlockForEachIterator10(collection, action, pad);
        }
        #endregion

        #region BlockSelect10
        public static IEnumerable<R> BlockSelect<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            return BlockSelectIterator10(collection, selector, pad);
        }
        #endregion

        #region method10
        public static void BlockForEach10<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            BlockForEachIterator10(collection, action, pad);
        }

        /// <summary>
        /// Eager ten-item walk.
        /// </summary>
        static void BlockForEachIterator10<T>(this IEnumerable<T> collection, Action<T, T, T, T, T, T, T, T, T, T> action, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    var item9 = e.MoveNext() ? e.Current : pad;
                    var item10 = e.MoveNext() ? e.Current : pad;
                    action(item1, item2, item3, item4, item5, item6, item7, item8, item9, item10);
                }
            }
        }

        public static IEnumerable<R> BlockSelect10<T, R>(this IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            Contract.Requires<ArgumentNullException>(collection != null, "collection");
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            return BlockSelectIterator10(collection, selector, pad);
        }

        /// <summary>
        /// Lazy ten-item iterator; twenty-five items give three results, the last with five pads.
        /// </summary>
        static IEnumerable<R> BlockSelectIterator10<T, R>(IEnumerable<T> collection, Func<T, T, T, T, T, T, T, T, T, T, R> selector, T pad = default(T))
        {
            using (var e = collection.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var item1 = e.Current;
                    var item2 = e.MoveNext() ? e.Current : pad;
                    var item3 = e.MoveNext() ? e.Current : pad;
                    var item4 = e.MoveNext() ? e.Current : pad;
                    var item5 = e.MoveNext() ? e.Current : pad;
                    var item6 = e.MoveNext() ? e.Current : pad;
                    var item7 = e.MoveNext() ? e.Current : pad;
                    var item8 = e.MoveNext() ? e.Current : pad;
                    var item9 = e.MoveNext() ? e.Current : pad;
                    var item10 = e.MoveNext() ? e.Current : pad;
                    // Selector receives the full block of ten, pads included.
                    yield return selector(item1, item2, item3, item4, item5, item6, item7, item8, item9, item10);
                }
            }
        }
        #endregion


        /// <summary>
        /// Left fold in which the first element goes through head and every later element goes
        /// through tail. This lets the first step differ, for example joining strings: seed "",
        /// head (a,x)=&gt;x, tail (a,x)=&gt;a+","+x turns [a,b,c] into "a,b,c".
        /// </summary>
        public static TA Aggregate<T, TA>(this IEnumerable<T> source, TA seed, Func<TA, T, TA> head, Func<TA, T, TA> tail)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentNullException>(head != null, "head");
            Contract.Requires<ArgumentNullException>(tail != null, "tail");

            // An empty source skips both delegates, so the seed is returned unchanged.
            var agg = seed;
            using (var e = source.GetEnumerator())
            {
                // Only the first element reaches head; a one-element source therefore never calls
                // tail.
                if (e.MoveNext())
                {
                    agg = head(agg, e.Current);
                    // Continues the same enumerator, so head and tail never see the same element.
                    while (e.MoveNext())
                    {
                        agg = tail(agg, e.Current);
                    }
                }
                // The return sits inside the using block, so the enumerator is disposed after agg
                // is produced.
                return agg;
            }
        }

        /// <summary>
        /// Endless sequence repeating the values in order: Cycle(1,2) yields 1,2,1,2,... The caller
        /// must bound it, for example with Take. The array is kept as passed, not copied, so later
        /// writes to it show up in later rounds.
        /// </summary>
        public static IEnumerable<T> Cycle<T>(params T[] values)
        {
            Contract.Requires<ArgumentNullException>(values != null, "values");
            // Requires at least one value. With an empty array the inner foreach would yield
            // nothing, and the outer while would spin forever without producing an item.
            Contract.Requires<ArgumentException>(0 < values.Length);

            return CycleIterator(values);
        }

        /// <summary>
        /// Separate iterator so that the preconditions in Cycle run at call time; inside an
        /// iterator block they would be deferred until the first MoveNext.
        /// </summary>
        static IEnumerable<T> CycleIterator<T>(T[] values)
        {
            // The while never ends; the sequence stops only when the consumer stops pulling and
            // disposes it.
            while (true)
            {
                foreach (var value in values)
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// Unlike Enumerable.DefaultIfEmpty, the fallback comes from a factory that is invoked only
        /// when the source has no items.
        /// </summary>
        public static IEnumerable<T> DefaultIfEmpty<T>(this IEnumerable<T> source, Func<T> defaultValue)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentNullException>(defaultValue != null, "defaultValue");

            // Any() reads the source here, at call time, and a non-empty source is then returned
            // as is and read again by the consumer. An empty source yields exactly one value,
            // produced once by defaultValue.
            return !source.Any() ? Enumerable.Repeat(defaultValue(), 1) : source;
        }

        /// <summary>
        /// Eager: the action runs on every item before this returns. The same source instance is
        /// returned so calls can be chained, which means any later enumeration reads the source
        /// again.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            foreach (var item in source)
            {
                action(item);
            }
            // Returns the source reference, not a buffered copy of what was just visited.
            return source;
        }

        /// <summary>
        /// Array overload that takes precedence over the IEnumerable version for T[]. Array.ForEach
        /// throws ArgumentNullException for a null array or action, and the same array is returned
        /// for chaining.
        /// </summary>
        public static T[] ForEach<T>(this T[] source, Action<T> action)
        {
            Array.ForEach(source, action);
            return source;
        }

        /// <summary>
        /// Non-generic test that needs only IEnumerable. The foreach stops at the first element, so
        /// at most one item is read.
        /// </summary>
        public static bool IsEmpty(this IEnumerable source)
        {
            foreach (var x in source)
            {
                // Returning inside the foreach still disposes the enumerator if it implements
                // IDisposable.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Generic form built on Any(), which stops after at most one MoveNext.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        /// <summary>
        /// True only for exactly one element: [] gives false, [x] gives true, and [x,y] gives false
        /// as soon as the second element arrives.
        /// </summary>
        public static bool IsSingle(this IEnumerable source)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            // Becomes true after the first element; seeing it already true means a second element
            // exists.
            var single = false;
            foreach (var _ in source)
            {
                // Returns early, so a long or endless source is read only up to its second
                // element.
                if (single) return false;
                single = true;
            }
            return single;
        }

        /// <summary>
        /// Generic one-element test: the first MoveNext must succeed and the second must fail. An
        /// empty source short-circuits after one call.
        /// </summary>
        public static bool IsSingle<T>(this IEnumerable<T> source)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            using (var e = source.GetEnumerator())
            {
                // The && order matters: the second MoveNext runs only when a first element exists,
                // and at most two items are read.
                return e.MoveNext() && !e.MoveNext();
            }
        }

        /// <summary>
        /// Lazy: yields every source item, then appends pad until the total is a multiple of n. The
        /// n &gt; 0 check runs at call time, but a null source fails only on enumeration.
        /// </summary>
        public static IEnumerable<T> Padding<T>(this IEnumerable<T> source, int n, T pad = default(T))
        {
            // n must be positive; zero would make the modulo below divide by zero.
            Contract.Requires<ArgumentException>(n > 0);

            return PaddingIterator(source, n, pad);
        }

        /// <summary>
        /// Array overload; routing through the generic TEnumerable iterator lets T be inferred from
        /// T[].
        /// </summary>
        public static IEnumerable<T> Padding<T>(this T[] source, int n, T pad = default(T))
        {
            Contract.Requires<ArgumentException>(n > 0);

            return PaddingIterator(source, n, pad);
        }

        /// <summary>
        /// The source items pass through unchanged, and pads are added only after the source ends,
        /// so an endless source never gets padded.
        /// </summary>
        static IEnumerable<T> PaddingIterator<T, TEnumerable>(TEnumerable source, int n, T pad = default(T)) where TEnumerable : IEnumerable<T>
        {
            // A long counter keeps counting past int.MaxValue items.
            long total = 0;
            foreach (var item in source)
            {
                total++;
                yield return item;
            }

            // The outer modulo turns a full last block into zero pads. For n=4: 6 items give
            // (4-2)%4 = 2 pads, 8 items give (4-0)%4 = 0, and an empty source also gets 0.
            var count = (n - total % n) % n;
            // At most n-1 pads are yielded, all the same pad value.
            for (long j = 0; j < count; j++)
            {
                yield return pad;
            }
        }

        /// <summary>
        /// Projects items in order and returns a one-element sequence with the first result that
        /// passes predicate, or an empty sequence. Unlike SelectFirstOrDefault, a matching default
        /// value stays distinguishable from no match. This method runs eagerly.
        /// </summary>
        public static IEnumerable<TResult> SelectFirstAsEnumerable<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, Predicate<TResult> predicate)
        {
            Contract.Requires<ArgumentNullException>(selector != null, "selector");
            Contract.Requires<ArgumentNullException>(predicate != null, "predicate");

            // A null source is treated as having no items rather than as an error.
            if (source != null)
            {
                foreach (var item in source)
                {
                    var result = selector(item);
                    if (predicate(result))
                    {
                        // Returns on the first match, so selector is not called on later items.
                        return new[] { result };
                    }
                }
            }
            // Reached when the source is null, empty or has no match.
            return Enumerable.Empty<TResult>();
        }

        /// <summary>
        /// First projected value of the source, or default(TResult) for a null or empty source;
        /// selector runs only on the first item.
        /// </summary>
        public static TResult SelectFirstOrDefault<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            Contract.Requires<ArgumentNullException>(selector != null, "selector");

            // The always-true predicate makes the first projected item the match.
            return SelectFirstOrDefault(source, selector, x => true);
        }

        /// <summary>
        /// Like SelectFirstAsEnumerable but returns the value itself; a null source is allowed, and
        /// selector stops after the first match.
        /// </summary>
        public static TResult SelectFirstOrDefault<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, Predicate<TResult> predicate)
        {
            Contract.Requires<ArgumentNullException>(selector != null, "selector");
            Contract.Requires<ArgumentNullException>(predicate != null, "predicate");

            if (source != null)
            {
                foreach (var item in source)
                {
                    var result = selector(item);
                    if (predicate(result))
                    {
                        return result;
                    }
                }
            }
            // No match and a null or empty source all give default(TResult), so the caller cannot
            // tell them apart from a match that equals the default.
            return default(TResult);
        }

        /// <summary>
        /// Lazy one-item sequence; value is captured at call time and yielded on every enumeration.
        /// </summary>
        public static IEnumerable<T> Single<T>(T value)
        {
            yield return value;
        }

        /// <summary>
        /// Builds a string from characters; ToArray reads the whole sequence first, so an endless
        /// input never returns.
        /// </summary>
        public static string Stringize(this IEnumerable<char> values)
        {
            return new string(values.ToArray());
        }

        /// <summary>
        /// string.Join writes null elements as empty strings; for an IEnumerable&lt;string&gt;
        /// argument, overload resolution picks this overload over the generic one.
        /// </summary>
        public static string Stringize(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// string.Join&lt;T&gt; calls ToString on each element and writes null elements as empty
        /// strings.
        /// </summary>
        public static string Stringize<T>(this IEnumerable<T> values, string separator)
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// Copies key/value pairs into a new dictionary that uses the default key comparer. A
        /// duplicate or null key throws from the Enumerable.ToDictionary call below.
        /// </summary>
        public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            // This call binds to the LINQ overload that takes two selectors, not to this method,
            // so it does not recurse.
            return source.ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Runs the action only when the source has no items, reading at most one element to
        /// decide.
        /// </summary>
        public static void WhenEmpty(this IEnumerable source, Action action)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            // The argument is typed IEnumerable, so this binds to the non-generic IsEmpty.
            if (IsEmpty(source)) action();
        }

        /// <summary>
        /// Generic form; Any() stops after the first element, so a non-empty source is barely read.
        /// </summary>
        public static void WhenEmpty<T>(this IEnumerable<T> source, Action action)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentNullException>(action != null, "action");

            // The action runs at most once, and only when the source is empty.
            if (!source.Any()) action();
        }
    }
}
