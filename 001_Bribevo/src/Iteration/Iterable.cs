/*
 * Range helpers over IIterator pairs in the begin/end style. Strings and lists are wrapped as
 * iterables whose end iterator sits at the length. Searching, copying to arrays or sequences, and
 * building strings all walk a copy of the first iterator. Each walk stops when the copy leaves its
 * range or equals the last iterator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Bribevo.Iteration {

    public static class Iterable {

        public static IIterable<StringIterator> AsIterable(this string source) {
            Contract.Requires<ArgumentNullException>(source != null);

            return new Auxiliaries.AnonymousIterable<StringIterator>(
                () => new StringIterator(source),
                () => new StringIterator(source, source.Length)
            );
        }
        public static IIterable<ListIterator<T>> AsIterable<T>(this IList<T> source) {
            Contract.Requires<ArgumentNullException>(source != null);

            return new Auxiliaries.AnonymousIterable<ListIterator<T>>(
                () => new ListIterator<T>(source),
                () => new ListIterator<T>(source, source.Count)
            );
        }

        /// <summary>
        /// Same search as the overload below, with the default equality for T.
        /// </summary>
        public static TIterator FindIterator<T, TIterator>(TIterator first, TIterator last, T value)
                where TIterator : class, IIterator<T> {
            Contract.Requires<ArgumentNullException>(first != null);
            Contract.Requires<ArgumentNullException>(last != null);

            return FindIterator(
                first, last, value, EqualityComparer<T>.Default.Equals
            );
        }
        public static TIterator FindIterator<T, TIterator>(TIterator first, TIterator last, T value, Func<T, T, bool> equalityComparer)
                where TIterator : class, IIterator<T> {
            Contract.Requires<ArgumentNullException>(first != null);
            Contract.Requires<ArgumentNullException>(last != null);
            Contract.Requires<ArgumentNullException>(equalityComparer != null);

            // The search moves a copy, so the caller's first iterator keeps its position.
            var current = first.Copy();
            while (current.InRange && !current.Equals(last)) {
                if (equalityComparer(current.Current, value)) {
                    return current;
                }
                current.MoveNext();
            }
            // When nothing matches, the result is a copy of last, so callers test for failure by
            // comparing with last. Searching 'b' in "abc" from Begin returns the iterator after
            // one MoveNext.
            return last.Copy();
        }

        /// <summary>
        /// True means the iterator was in range and has now moved one step. It does not mean the
        /// new position holds a value.
        /// </summary>
        public static bool MoveNext(this IIterable<IIterator> iter, IIterator it) {
            Contract.Requires<ArgumentNullException>(it != null);

            var isExistsNextValue = iter.InRange(it);
            if (isExistsNextValue) {
                it.MoveNext();
            }
            return isExistsNextValue;
        }
        public static bool InRange(this IIterable<IIterator> iter, IIterator it) {
            Contract.Requires<ArgumentNullException>(iter != null);
            Contract.Requires<ArgumentNullException>(it != null);

            // An iterator is in range only when its own check passes and it does not equal a fresh
            // End from the iterable.
            return it.InRange && !it.Equals(iter.End());
        }

        public static T[] ToArray<T>(IIterator<T> first, IIterator<T> last) {
            Contract.Requires<ArgumentNullException>(first != null);
            Contract.Requires<ArgumentNullException>(last != null);

            // When Distance is known, it sizes the array and exactly that many items are copied.
            // Otherwise the items are collected by enumeration.
            var count = first.Distance(last);
            if (count.HasValue) {
                var enumerator = first.Copy();
                var result = new T[count.Value];
                for (int i = 0; i < count; i++) {
                    result[i] = enumerator.Current;
                    enumerator.MoveNext();
                }
                return result;
            }
            return ToEnumerable(first, last).ToArray();
        }

        public static IEnumerable<T> ToEnumerable<T>(this IIterable<IIterator<T>> source) {
            Contract.Requires<ArgumentNullException>(source != null);

            return ToEnumerableIterator(source.Begin(), source.End());
        }
        public static IEnumerable<T> ToEnumerable<T>(this IIterator<T> first, IIterator<T> last) {
            Contract.Requires<ArgumentNullException>(first != null);
            Contract.Requires<ArgumentNullException>(last != null);

            return ToEnumerableIterator(first, last);
        }

        /// <summary>
        /// Lazy: nothing is read until enumeration. Each enumeration starts from a new copy of
        /// first, so the sequence can be walked again.
        /// </summary>
        private static IEnumerable<T> ToEnumerableIterator<T>(IIterator<T> first, IIterator<T> last) {
            for (var iterator = first.Copy(); iterator.InRange && !iterator.Equals(last); iterator.MoveNext()) {
                yield return iterator.Current;
            }
        }
        public static string ToString(IIterator<char> first, IIterator<char> last) {
			Contract.Requires<ArgumentNullException> (first != null);
			Contract.Requires<ArgumentNullException> (last != null);
			// An unknown distance becomes capacity 0, and a negative one is clamped, because
			// StringBuilder rejects a negative capacity. The loop still appends every character.
			var capacity = (first.Distance (last) ?? 0);
			if (capacity < 0) {
				capacity = 0;
			}
			var builder = new System.Text.StringBuilder (capacity);
			for (var current = first.Copy (); current.InRange && !current.Equals (last); current.MoveNext ()) {
				builder.Append (current.Current);
			}
			return builder.ToString ();
        }
    }
}
