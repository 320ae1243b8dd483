/*
 * Iterable built from two factory delegates. Begin and End call their factory on every call, so
 * with the factories in Iterable each call returns a fresh iterator. Callers can then move one
 * iterator without disturbing another.
 */
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Iteration.Auxiliaries {

    internal sealed class AnonymousIterable<TIterator> : IIterable<TIterator>
            where TIterator : IIterator {
        private readonly Func<TIterator> begin;
        private readonly Func<TIterator> end;

        public AnonymousIterable(Func<TIterator> begin, Func<TIterator> end) {
            Contract.Requires<ArgumentNullException>(begin != null);
            Contract.Requires<ArgumentNullException>(end != null);
            Contract.Ensures(this.begin != null);
            Contract.Ensures(this.end != null);

            this.begin = begin;
            this.end = end;
        }

        public TIterator Begin() {
            // Only Begin's result goes through NotNull; End's result is returned as produced.
            return this.begin().NotNull();
        }
        public TIterator End() {
            return this.end();
        }
    }
}
