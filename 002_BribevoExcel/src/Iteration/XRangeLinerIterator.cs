/*
 * Walks an XRange one row or column at a time and keeps only a signed index. The direction sets a
 * step of +1 for Down and ToRight and -1 for Up and ToLeft, and every move is multiplied by that
 * step. Current reads the cell at the index. InRange checks the index against the container's row
 * or column count, and comparing with null serves as the end-of-range test.
 */
using System;
using System.Diagnostics.Contracts;
using Bribevo.Iteration;

namespace Bribevo.Excel.Iteration
{
	public sealed class XRangeLinerIterator : IRandomAccessIterator<XRange>, ICloneable
	{
		private readonly XRange container;
		private readonly XDirection direction;
		private readonly int shift;
		private int index;

		public XRangeLinerIterator(XRange container, XDirection direction, int index = 0)
		{
			Contract.Requires<ArgumentNullException>(container != null, "container");
			
			this.container = container;
			this.direction = direction;
			this.shift = direction == XDirection.Down || direction == XDirection.ToRight
				? 1
				: -1;
			this.index = index;
		}

		private bool EqualsCore(XRangeLinerIterator other)
		{
			return container.Equals(other.container)
				&& direction == other.direction
				&& index == other.index;
		}

		#region IIterator

		public XRange Current
		{
			get
			{
				Gate.Positive(index);

				// Vertical directions index the container directly; horizontal ones pick a column
				// on the container's first row.
				return direction == XDirection.Down || direction == XDirection.Up
					? container[index]
					: container[0, index];
			}
		}

		public bool Advance(int diff)
		{
			// For example, Advance(2) on an Up iterator at index 5 moves it to index 3. The return
			// value tells whether the new position is still inside the container.
			index += diff * shift;
			return InRange;
		}

		public int? Bias
		{
			get { return index; }
		}

		public object Container
		{
			get { return container; }
		}

		object IIterator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// Equality with null is true exactly when the index has left the container, so a null
		/// comparand behaves as the end position.
		/// </summary>
		public bool Equals(IIterator other)
		{
			if (other == null)
			{
				return !InRange;
			}
			return other is XRangeLinerIterator
				&& EqualsCore((XRangeLinerIterator)other);
		}

		/// <summary>
		/// Distance is counted in steps. Going Up from index 5 to index 2 gives (2 - 5) * -1 = 3. A
		/// different container or a different direction yields null.
		/// </summary>
		public int? Distance(IIterator other)
		{
			Contract.Requires<ArgumentNullException>(other != null, "other");
			return other is XRangeLinerIterator
				&& container == ((XRangeLinerIterator)other).container
				&& direction == ((XRangeLinerIterator)other).direction
				? (((XRangeLinerIterator)other).index - index) * shift
				: (int?)null;
		}

		public bool InRange
		{
			get
			{
				var length = XConstants.IsVirtical(direction) 
					? container.Rows.Count 
					: container.Columns.Count;
				return 0 <= index && index < length;
			}
		}

		#endregion

		#region IBidirectionalIterator<XRange>

		public void MoveNext()
		{
			index += shift;
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			return new XRangeLinerIterator(container, direction, index);
		}

		#endregion

		#region IRandomAccessIterator<XRange>

		public int Index
		{
			get { return index; }
		}

		public void MovePrev()
		{
			index -= shift;
		}

		#endregion

		#region object

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return !InRange;
			}
			return obj is XRangeLinerIterator
				&& EqualsCore((XRangeLinerIterator)obj);
		}

		/// <summary>
		/// Only the container is hashed, so iterators that compare equal, which share a container,
		/// always get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return container.GetHashCode();
		}

		#endregion
	}
}
