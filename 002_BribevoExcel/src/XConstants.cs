/*
 * Extension helpers on XDirection that classify a direction as vertical or horizontal and count
 * signed steps between two ranges along it.
 */
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Excel
{
    public static class XConstants
    {
        public static bool IsVirtical(this XDirection dir)
        {
            return dir == XDirection.Up || dir == XDirection.Down;
        }

        public static bool IsHorizontal(this XDirection dir)
        {
            return dir == XDirection.ToLeft || dir == XDirection.ToRight;
        }

        public static int Distance(this XDirection dir, XRange x, XRange y)
        {
            Contract.Requires<ArgumentNullException>(x != null, "x");
            Contract.Requires<ArgumentNullException>(y != null, "y");

            if (dir == XDirection.Down)
            {
                return y.Row - x.Row;
            }

            if (dir == XDirection.ToLeft)
            {
                return x.Column - y.Column;
            }

            if (dir == XDirection.ToRight)
            {
                return y.Column - x.Column;
            }

            // Up, and any value not matched above, uses this row difference, e.g. Up from row 9 to
            // row 6 gives 3, while a target below the start gives a negative count.
            return x.Row - y.Row;
        }
    }
}
