  /*
   * Give iterators value-style stepping: Next and Prior clone the iterator with Copy, move the
   * clone one position and return it, leaving the original where it was.
   */
  using System.Diagnostics.Contracts;

  namespace Bribevo.Iteration
  {
      public static class IteratorExtensions
      {
          public static TIterator Next<TIterator>(this TIterator it) where TIterator : class, IIterator, System.ICloneable
          {
              Contract.Requires<System.ArgumentNullException>(it != null, nameof(it));

              TIterator clone = it.Copy();
              clone.MoveNext();
              return clone;
          }

          public static TIterator Prior<TIterator>(this TIterator it) where TIterator : class, IBidirectionalIterator
          {
              Contract.Requires<System.ArgumentNullException>(it != null, nameof(it));

              TIterator clone = it.Copy();
              clone.MovePrev();
              return clone;
          }
      }
  }
