/*
 * Equality comparer for iterators that treats two nulls or one reference as equal and otherwise
 * defers to the iterators' own Equals.
 */
using System;
using System.Collections.Generic;

namespace Bribevo.Iteration {

    public class IteratorEqualityComparer : IEqualityComparer<IIterator> {

        public static bool Equals(IIterator x, IIterator y) {
            if (ReferenceEquals(x, y)) {
                return true;
            }
            // Reaching here with x null means y is not null, so y decides whether it equals null.
            if (x == null) {
                return y.Equals(x);
            }
            return x.Equals(y);
        }

        bool IEqualityComparer<IIterator>.Equals(IIterator x, IIterator y) {
            return Equals(x, y);
        }
        int IEqualityComparer<IIterator>.GetHashCode(IIterator obj) {
            return obj.GetHashCode();
        }

    }
}
