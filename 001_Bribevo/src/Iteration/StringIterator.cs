/*
 * Walks a string by character position, read-only, stepping in either direction or by any offset.
 * As with the list iterator, a position outside the string is allowed until Current is read.
 * Equality and distance depend on the string and the index.
 */
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Iteration
{
	/// <summary>
	///  文字列を走査するIIterableクラスです。
	/// </summary>
	public sealed class StringIterator : IRandomAccessIterator<char>
	{
		private readonly string container;
		private int index;

		public StringIterator(string container) : this(container, 0) { }

		public StringIterator(string container, int index)
		{
			Contract.Requires<ArgumentNullException>(container != null);
			Contract.Requires<IndexOutOfRangeException>(0 <= index && index <= container.Length);

			this.container = container;
			this.index = index;
		}

		bool EqualsCore(StringIterator other)
		{
			// Strings compare by content here. Two iterators over distinct but equal strings at
			// the same index are therefore equal, and Distance treats the two strings as one
			// container.
			return this.container == other.container && this.index == other.index;
		}

		public override string ToString()
		{
			return String.Format("({0}, {1})", this.container, this.index);
		}

		public int Index { get { return index; } }

		#region IIteratorT

		public char Current
		{
			get
			{
				Gate.InRange(index, 0, container.Length);
				return container[index];
			}
		}

		#endregion IIteratorT

		#region IBidirectionalIterator`char

		public void MovePrev()
		{
			index = checked(index - 1);
		}

		#endregion IBidirectionalIterator`char

		#region IRandomAccessIterator`char

		public bool Advance(int diff)
		{
			index = checked(index + diff);
			return InRange;
		}

		public int? Bias { get { return index; } }

		#endregion IRandomAccessIterator`char

		#region IIterator

		public object Container { get { return container; } }

		object IIterator.Current { get { return Current; } }

		public int? Distance(IIterator other)
		{
			Contract.Requires<ArgumentNullException>(other != null);
			var otherImpl = other as StringIterator;
			if (otherImpl == null || this.container != otherImpl.container)
				return default(int?);
			return otherImpl.index - this.index;
		}

		public bool Equals(IIterator other)
		{
			if (other == null)
				return !InRange;
			var otherImpl = other as StringIterator;
			return otherImpl != null && EqualsCore(otherImpl);
		}

		public bool InRange
		{
			get
			{
				return 0 <= index && index < this.container.Length;
			}
		}

		public void MoveNext()
		{
			this.index = checked(index + 1);
		}

		#endregion IIterator

		#region ======

		/// <summary>
		/// MemberwiseClone copies the index and shares the string, so moving a clone leaves this
		/// iterator where it was.
		/// </summary>
		public object Clone() { return MemberwiseClone(); }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return !InRange;

			var iter = obj as StringIterator;
			return iter != null && EqualsCore(iter);
		}

		/// <summary>
		/// Hashing only the string stays consistent with EqualsCore, because equal iterators have
		/// equal strings. Iterators at different positions in the same string share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			return this.container.GetHashCode();
		}

		#endregion ==

	}
}
