/*
 * Builds begin and end iterators that walk one XRange a step at a time in an XDirection. Both
 * constructors fix the range, an optional end step and the direction, and Begin and End turn a
 * step count into a position inside that range through Position. A null end gives an open walk
 * whose End is null.
 */
using System;
using System.Diagnostics.Contracts;
using Bribevo.Iteration;

namespace Bribevo.Excel.Iteration
{
    public class XRangeLinerIterable : IIterable<XRangeLinerIterator>
    {
        private readonly XRange range;
        private readonly int? end;
        private readonly XDirection direction;

        public XRangeLinerIterable(XRange begin, XRange end, XDirection direction)
        {
            Contract.Requires<ArgumentNullException>(begin != null, "begin");

            if (end == null)
            {
                this.range = begin;
                this.end = null;
            }
            else
            {
                // The walked range spans from begin to end, and end becomes the step count between
                // them, e.g. Down from row 3 to row 7 gives 4.
                this.range = begin.To(end);
                this.end = direction.Distance(begin, end);
            }

            this.direction = direction;
        }

        public XRangeLinerIterable(XRange range, int? end, XDirection direction)
        {
            Contract.Requires<ArgumentNullException>(range != null, "range");

            this.range = range;
            this.end = end;
            this.direction = direction;
        }

        #region IIterable<XRangeLinerIterator> Members

        public XRangeLinerIterator Begin()
        {
            return new XRangeLinerIterator(this.range, this.direction, Position(0));
        }

        public XRangeLinerIterator End()
        {
            return this.end == null ? null :
                                      new XRangeLinerIterator(this.range, this.direction, Position((int)this.end));
        }

        /// <summary>
        /// Up and ToLeft walk from the far end of the range, so their step 0 is its last row or column.
        /// </summary>
        private int Position(int step)
        {
            if (direction == XDirection.Up || direction == XDirection.ToLeft)
            {
                // For a five-row range going Up, step 0 maps to position 4 and step 4 maps to
                // position 0.
                return (direction.IsVirtical() ? range.Rows.Count : range.Columns.Count) - 1 - step;
            }
            return step;
        }

        #endregion
    }
}
