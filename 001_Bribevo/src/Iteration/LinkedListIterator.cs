  /*
   * Walks a System LinkedList node by node in both directions and can overwrite values, with a
   * null node marking the position past either end; moving off the first or last node reaches null
   * and further moves stay there. Equality compares node references and treats a null argument as
   * that end position.
   */
  using System.Diagnostics.Contracts;
  using Bribevo.Collections;

  namespace Bribevo.Iteration
  {
      public sealed class LinkedListIterator<T> : IBidirectionalIterator<T>, IBidirectionalIterator, IReWritableIterator<T>, IIterator<T>, IIterator, System.ICloneable
      {
          private readonly System.Collections.Generic.LinkedList<T> container;
          private System.Collections.Generic.LinkedListNode<T> node;

          public LinkedListIterator(System.Collections.Generic.LinkedList<T> list, System.Collections.Generic.LinkedListNode<T> node)
          {
              Contract.Requires<System.ArgumentNullException>(list != null, nameof(list));
              // The node, when given, must belong to this list; null is allowed and starts the
              // iterator at the end position.
              Contract.Requires<System.ArgumentException>(node == null || node.List == list);

              container = list;
              this.node = node;
          }

          private bool EqualsCore(LinkedListIterator<T> other)
          {
              return node == other.node;
          }

          public T Current
          {
              get => Gate.NotNull(node).Value;
              set => Gate.NotNull(node).Value = value;
          }

          object IIterator.Current => Current;

          public bool InRange => node != null;

          public int? Bias => null;

          public object Container => container;

          /// <summary>
          /// Each step checks InRange before moving, so the move that leaves the last node still
          /// counts: from the last node Advance(1) ends at null and returns true, while Advance(2)
          /// returns false after one step. On false the iterator stays where it stopped and is not
          /// restored.
          /// </summary>
          public bool Advance(int diff)
          {
              if (diff >= 0)
              {
                  while (diff != 0)
                  {
                      if (!InRange)
                      {
                          return false;
                      }
                      diff--;
                      MoveNext();
                  }

                  return true;
              }

              while (diff != 0)
              {
                  if (!InRange)
                  {
                      return false;
                  }
                  diff++;
                  MovePrev();
              }

              return true;
          }

          public int? Distance(IIterator other)
          {
              Contract.Requires<System.ArgumentNullException>(other != null, nameof(other));

              // Only two iterators of this type that are both off the end give a distance, the
              // other's index minus this one's: this at index 1 and other at 4 gives 3. A negative
              // index from IndexOf gives null.
              if (other is LinkedListIterator<T> i && node != null && i.node != null)
              {
                  int thisIndex = container.IndexOf(node);
                  int otherIndex = container.IndexOf(i.node);

                  if (thisIndex >= 0 && otherIndex >= 0)
                  {
                      return otherIndex - thisIndex;
                  }
              }

              return null;
          }

          public bool Equals(IIterator other)
          {
              if (other == null)
                  return !InRange;
              return other is LinkedListIterator<T> iterator && EqualsCore(iterator);
          }

          public void MoveNext()
          {
              if (node != null)
              {
                  node = node.Next;
              }
          }

          public void MovePrev()
          {
              if (node != null)
              {
                  node = node.Previous;
              }
          }

          /// <summary>
          /// The shallow copy shares the list and node objects, but moving the clone reassigns only
          /// its own node field, so the original keeps its position.
          /// </summary>
          public object Clone() => MemberwiseClone();

          public override bool Equals(object obj)
          {
              if (obj == null)
                  return !InRange;
              return obj is LinkedListIterator<T> iterator && EqualsCore(iterator);
          }

          public override int GetHashCode() => container.GetHashCode();
      }
  }
