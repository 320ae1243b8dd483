/*
 * Walks an IList by integer position and can read, overwrite, step either way or jump by any
 * offset. A position outside 0 to Count - 1 may exist and is checked only when Current is used.
 * Equality, distance and hashing depend on the list reference and the index. Clone gives a
 * separate position over the same list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Iteration
{
	/// <summary>
	/// System.Collections.Generic.IList`TValueを走査するIIterableクラスです。
	/// </summary>
	/// <typeparam name="T">リストに保持する型</typeparam>
	public sealed class ListIterator<T> : IRandomAccessIterator<T>, IReWritableIterator<T>
	{
		private readonly IList<T> container;
		private int index;

		public ListIterator(IList<T> container)
			: this(container, 0) { }

		public ListIterator(IList<T> container, int index)
		{
			Contract.Requires<ArgumentNullException>(container != null);
			// Index may equal Count, one past the last element, which is the end position.
			Contract.Requires<IndexOutOfRangeException>(0 <= index && index <= container.Count);

			this.container = container;
			this.index = index;
		}

		bool EqualsCore(ListIterator<T> other)
		{
			return this.container == other.container && this.index == other.index;
		}

		public override string ToString()
		{
			return String.Format("({0}, {1})", this.container, this.index);
		}

		public int Index { get { return this.index; } }

		#region IIterator`TValue

		/// <summary>
		/// イテレータが指し示している値を取得または設定する
		/// </summary>
		public T Current
		{
			get
			{
				Gate.InRange(index, container);
				return container[index];
			}
			set
			{
				Gate.InRange(index, container);
				container[index] = value;
			}
		}

		#endregion IIterator`TValue

		#region IBidirectionalIterator`T

		public void MovePrev()
		{
			// checked arithmetic makes stepping past the int range throw OverflowException instead
			// of wrapping. Stepping below zero is allowed and only leaves the range.
			index = checked(index - 1);
		}

		#endregion IBidirectionalIterator`T

		#region IRandomAccessIterator`T

		public bool Advance(int diff)
		{
			index = checked(index + diff);
			return InRange;
		}

		public int? Bias { get { return index; } }

		#endregion IRandomAccessIterator`T
		
		#region IIterator

		public object Container { get { return container; } }

		object IIterator.Current { get { return Current; } }

		public int? Distance(IIterator other)
		{
			Contract.Requires<ArgumentNullException>(other != null);
			var target = other as ListIterator<T>;
			if (target == null || container != target.container)
				return default(int?);
			// Signed offset from this iterator to other: this at 2 and other at 5 gives 3. Null
			// means other is not a ListIterator over the same list object.
			return target.index - this.index;
		}

		public bool Equals(IIterator other)
		{
			// A null is taken as an end marker, so it equals any iterator that is outside the
			// list's range.
			if (other == null)
				return !InRange;
			var target = other as ListIterator<T>;
			return target != null && EqualsCore(target);
		}

		public bool InRange
		{
			get
			{
				return 0 <= this.index && index < container.Count;
			}
		}

		public void MoveNext()
		{
			this.index = checked(index + 1);
		}

		#endregion IIterator

		#region ==== ====

		public object Clone() { return MemberwiseClone(); }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return !InRange;

			var iter = obj as ListIterator<T>;
			return iter != null && EqualsCore(iter);
		}

		public override int GetHashCode()
		{
			return container.GetHashCode();
		}

		#endregion ==
	}//class ListIterator<T>
}
