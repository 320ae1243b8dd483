// Stand-in for the spreadsheet application: a range of cells of an in-memory sheet, 1-based like
// the application. It keeps values and formula text; it does not calculate formulas.
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Range : IEnumerable
    {
        private enum Items { Cells, Rows, Columns }

        private readonly Worksheet sheet;
        private readonly Items items;

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
            : this(sheet, top, left, bottom, right, Items.Cells)
        {
        }

        private Range(Worksheet sheet, int top, int left, int bottom, int right, Items items)
        {
            this.sheet = sheet;
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
            this.items = items;
        }

        internal int Top { get; }
        internal int Left { get; }
        internal int Bottom { get; }
        internal int Right { get; }

        private int Height => Bottom - Top + 1;
        private int Width => Right - Left + 1;

        public int Row => Top;

        public int Column => Left;

        public int Count => items == Items.Rows ? Height : items == Items.Columns ? Width : Height * Width;

        public Range Rows => new Range(sheet, Top, Left, Bottom, Right, Items.Rows);

        public Range Columns => new Range(sheet, Top, Left, Bottom, Right, Items.Columns);

        /// <summary>
        /// The index-th row, column or cell (left to right, then down), counted from 1.
        /// </summary>
        public Range this[int index]
        {
            get
            {
                if (items == Items.Rows) return new Range(sheet, Top + index - 1, Left, Top + index - 1, Right);
                if (items == Items.Columns) return new Range(sheet, Top, Left + index - 1, Bottom, Left + index - 1);
                return this[(index - 1) / Width + 1, (index - 1) % Width + 1];
            }
        }

        /// <summary>The cell at a row and column counted from this range's first cell.</summary>
        public Range this[int row, int column] => Offset(row, column, row, column);

        public Range this[int row, string column] => this[row, ColumnNumber(column)];

        /// <summary>An address such as "B2" or "A1:C3", taken relative to this range's first cell.</summary>
        public Range this[string address]
        {
            get
            {
                var m = Regex.Match(address, @"^\$?([A-Za-z]+)\$?(\d+)(?::\$?([A-Za-z]+)\$?(\d+))?$");
                if (!m.Success) throw new ArgumentException("Not a cell address: " + address, nameof(address));
                int top = int.Parse(m.Groups[2].Value), left = ColumnNumber(m.Groups[1].Value);
                return m.Groups[3].Success
                    ? Offset(top, left, int.Parse(m.Groups[4].Value), ColumnNumber(m.Groups[3].Value))
                    : Offset(top, left, top, left);
            }
        }

        public Range this[string address1, string address2]
        {
            get
            {
                var a = this[address1];
                var b = this[address2];
                return new Range(sheet, Math.Min(a.Top, b.Top), Math.Min(a.Left, b.Left), Math.Max(a.Bottom, b.Bottom), Math.Max(a.Right, b.Right));
            }
        }

        /// <summary>
        /// One cell's value; a larger range gives its values as a two-dimensional array and takes
        /// one value into every cell.
        /// </summary>
        public object Value
        {
            get { return Read((r, c) => sheet.GetValue(r, c)); }
            set { Write(value, null); }
        }

        /// <summary>
        /// Text starting with "=" is kept as a formula (and not calculated); other text is a value.
        /// </summary>
        public object Formula
        {
            get { return Read((r, c) => sheet.GetFormula(r, c)); }
            set
            {
                var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                double number;
                if (text != null && text.StartsWith("=")) Write(null, text);
                else Write(double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : (text == "" ? null : text), null);
            }
        }

        public string Address(bool RowAbsolute = true, bool ColumnAbsolute = true, bool External = false)
        {
            Func<int, int, string> cell = (r, c) => (ColumnAbsolute ? "$" : "") + ColumnName(c) + (RowAbsolute ? "$" : "") + r;
            var text = cell(Top, Left) + (Top == Bottom && Left == Right ? "" : ":" + cell(Bottom, Right));
            return External ? "[" + sheet.Book.Name + "]" + sheet.Name + "!" + text : text;
        }

        /// <summary>End[direction]: the edge of the filled block, as Ctrl and an arrow key reach it.</summary>
        public Edge End => new Edge(this);

        public void Select()
        {
            sheet.Book.Activate(sheet);
        }

        /// <summary>Rows, columns, or cells left to right, then down; lazily, so a whole sheet can be walked.</summary>
        public IEnumerator GetEnumerator()
        {
            if (items != Items.Cells) return Enumerable.Range(1, Count).Select(i => this[i]).GetEnumerator();
            return Enumerable.Range(1, Height).SelectMany(r => Enumerable.Range(1, Width), (r, c) => this[r, c]).GetEnumerator();
        }

        public class Edge
        {
            private readonly Range from;

            internal Edge(Range from)
            {
                this.from = from;
            }

            public Range this[int direction]
            {
                get
                {
                    int dr = direction == (int)XlDirection.xlDown ? 1 : direction == (int)XlDirection.xlUp ? -1 : 0;
                    int dc = direction == (int)XlDirection.xlToRight ? 1 : direction == (int)XlDirection.xlToLeft ? -1 : 0;
                    var sheet = from.sheet;
                    int r = from.Top, c = from.Left;
                    Func<int, int, bool> inside = (row, column) => 1 <= row && row <= Worksheet.RowCount && 1 <= column && column <= Worksheet.ColumnCount;
                    if (inside(r + dr, c + dc) && sheet.IsFilled(r, c) && sheet.IsFilled(r + dr, c + dc))
                    {
                        // inside a block: to its last filled cell
                        while (inside(r + dr, c + dc) && sheet.IsFilled(r + dr, c + dc)) { r += dr; c += dc; }
                    }
                    else
                    {
                        // to the next filled cell, or to the sheet's edge
                        do { if (inside(r + dr, c + dc)) { r += dr; c += dc; } else break; } while (!sheet.IsFilled(r, c));
                    }
                    return new Range(sheet, r, c, r, c);
                }
            }
        }

        private Range Offset(int top, int left, int bottom, int right)
        {
            return new Range(sheet, Top + top - 1, Left + left - 1, Top + bottom - 1, Left + right - 1);
        }

        private object Read(Func<int, int, object> cell)
        {
            if (Height == 1 && Width == 1) return cell(Top, Left);
            var result = new object[Height, Width];
            for (int r = 0; r < Height; r++)
                for (int c = 0; c < Width; c++)
                    result[r, c] = cell(Top + r, Left + c);
            return result;
        }

        private void Write(object value, string formula)
        {
            for (int r = Top; r <= Bottom; r++)
                for (int c = Left; c <= Right; c++)
                    sheet.Store(r, c, value, formula);
            sheet.RaiseChange(this);
        }

        internal static int ColumnNumber(string letters)
        {
            return letters.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);
        }

        private static string ColumnName(int column)
        {
            var name = "";
            for (; column > 0; column = (column - 1) / 26)
                name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }
    }
}
