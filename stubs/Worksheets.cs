// Stand-in for the spreadsheet application: its sheets, in memory, with the sheet-events
// connection point that tells each advised sink of a changed cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheets : IEnumerable
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Worksheets(Workbook book, string firstSheet)
        {
            sheets.Add(new Worksheet(book, firstSheet));
        }

        /// <summary>1-based, like the application.</summary>
        public Worksheet this[int index] => sheets[index - 1];

        public int Count => sheets.Count;

        public IEnumerator GetEnumerator() => sheets.GetEnumerator();
    }

    public class Worksheet : IConnectionPointContainer, IConnectionPoint
    {
        internal const int RowCount = 1048576;
        internal const int ColumnCount = 16384;

        /// <summary>The application's sheet-events interface.</summary>
        private static readonly Guid SheetEvents = new Guid("00024411-0000-0000-C000-000000000046");

        private readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
        private readonly Dictionary<(int, int), string> formulas = new Dictionary<(int, int), string>();
        private readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
        private int lastCookie;

        internal Worksheet(Workbook book, string name)
        {
            Book = book;
            Name = name;
            Cells = new Range(this, 1, 1, RowCount, ColumnCount);
        }

        internal Workbook Book { get; }

        /// <summary>
        /// This stub accepts any name, unlike the application, which refuses some, such as a
        /// duplicate sheet name.
        /// </summary>
        public string Name { get; set; }

        public Range Cells { get; }

        public Range Range(string cell1, string cell2)
        {
            return Cells[cell1, cell2];
        }

        internal object GetValue(int row, int column)
        {
            object value;
            return values.TryGetValue((row, column), out value) ? value : null;
        }

        internal string GetFormula(int row, int column)
        {
            string formula;
            return formulas.TryGetValue((row, column), out formula) ? formula : Convert.ToString(GetValue(row, column), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Numbers are kept as double, as the application keeps them; null empties the cell.
        /// </summary>
        internal void Store(int row, int column, object value, string formula)
        {
            if (value is int || value is long || value is short || value is byte || value is float || value is decimal)
            {
                value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            if (value == null) values.Remove((row, column)); else values[(row, column)] = value;
            if (formula == null) formulas.Remove((row, column)); else formulas[(row, column)] = formula;
        }

        internal bool IsFilled(int row, int column) => values.ContainsKey((row, column)) || formulas.ContainsKey((row, column));

        internal void RaiseChange(Range target)
        {
            foreach (dynamic sink in sinks.Values.ToList())
            {
                sink.Change(target);
            }
        }

        /// <summary>
        /// This stub gives null for an unknown interface, whereas a real container fails the call,
        /// and interop raises that failure as a COMException.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == SheetEvents ? this : null;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        /// <summary>
        /// This stub takes any object as a sink and later calls Change on it by name, whereas a
        /// real connection point refuses a sink that lacks the event interface.
        /// </summary>
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, pUnkSink);
        }

        public void Unadvise(int dwCookie) => sinks.Remove(dwCookie);

        public void GetConnectionInterface(out Guid pIID) => pIID = SheetEvents;

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => ppCPC = this;

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
    }
}
