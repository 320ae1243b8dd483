/*
 * Wraps a dynamic spreadsheet range object so that callers use zero-based row and column indexes
 * while the wrapped object is one-based. Every indexer, each enumeration step and the Rows and
 * Columns views return new wrappers bound to the same worksheet. Most members call
 * VerifyNotDisposed before touching the wrapped object. Equality and hashing both go through
 * FullAddress, so two wrappers over the same external address compare equal and hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Excel
{
    public sealed class XRange : ExcelObject, IEnumerable<XRange>, IXGrid, IXRangeEnumerable, IEquatable<XRange>
    {
        /// <summary>
        /// Passed to every child wrapper this class creates, so nested ranges keep the same sheet.
        /// </summary>
        private readonly XWorksheet worksheet;
        private readonly object lockobject = new object();

        /// <summary>
        /// Filled on the first read of Rows or Columns and reused afterwards, so repeated reads
        /// return the same wrapper instance.
        /// </summary>
        XRange rows;
        XRange columns;

        internal XRange(XWorksheet sheet, object range) : base(sheet.Application, range)
        {
            this.worksheet = sheet;
        }

        public XRange this[int index] {
            // The index is shifted by one: index 0 reads item 1 of the wrapped object.
            get { VerifyNotDisposed(); return new XRange(worksheet, this.Object[index + 1]); } }

        public XRange this[string beginAddress, string endAddress = null] {
            get {
                Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(beginAddress));
                VerifyNotDisposed();

                // With no end address, the begin address alone selects the range; otherwise both
                // addresses go to the wrapped indexer together.
                if (String.IsNullOrEmpty(endAddress))
                {
                    var range = this.Object[beginAddress];
                    return new XRange(worksheet, range);
                }
                else
                {
                    var range = this.Object[beginAddress, endAddress];
                    return new XRange(worksheet, range);
                }
            }
        }

        public string Address { get { VerifyNotDisposed(); return GetAddress(true, true, false); } }
        /// <summary>
        /// Converted to zero-based: a range starting in the first column returns 0, just as Row
        /// does for the first row.
        /// </summary>
        public int Column { get { VerifyNotDisposed(); return this.Object.Column - 1; } }
        public int Count { get { VerifyNotDisposed(); return this.Object.Count; } }

        public void DoSelect() { VerifyNotDisposed(); this.Object.Select(); }

        public string FullAddress { 
            get
            { 
                // External is set here, so the address is qualified beyond the sheet; this is what
                // Equals and GetHashCode compare. GetAddress still runs the disposal check.
                return GetAddress(RowAbsolute: true, ColumnAbsolute: true, External: true);
            }
        }

        public string GetAddress(
            bool RowAbsolute = true,
            bool ColumnAbsolute = true,
            bool External = false)
        {
            VerifyNotDisposed();
            return this.Object.Address(RowAbsolute: RowAbsolute, ColumnAbsolute: ColumnAbsolute, External: External);
        }

        public int Row { get { VerifyNotDisposed(); return this.Object.Row - 1; } }

        public object Formula { get { VerifyNotDisposed(); return this.Object.Formula; } set { VerifyNotDisposed(); this.Object.Formula = value; } }

        public object Value { get { VerifyNotDisposed(); return this.Object.Value; } set { VerifyNotDisposed(); this.Object.Value = value; } }

        public XWorksheet Worksheet { get { return this.worksheet; } }

        public XRange this[int rowIndex, int columnIndex] {
            get
            {
                VerifyNotDisposed();
                // Both indexes are shifted: (0, 0) reads cell (1, 1) of the wrapped object.
                var range = this.Object[rowIndex + 1, columnIndex + 1];
                return new XRange(worksheet, range);
            }
        }

        public XRange this[int rowIndex, string columnIndex] {
            get
            {
                Contract.Requires<ArgumentNullException>(columnIndex != null, "columnIndex");
                VerifyNotDisposed();

                // Only the row is shifted; the column string goes through unchanged.
                dynamic range = this.Object[rowIndex + 1, columnIndex];
                return new XRange(worksheet, range);
            }
        }

        public XRange Columns
        {
            get
            {
                VerifyNotDisposed();

                if (this.columns == null) {
                    this.columns = new XRange(this.worksheet, this.Object.Columns);
                }
                return this.columns;
            }
        }

        public XRange Rows
        {
            get
            {
                VerifyNotDisposed();

                if (this.rows == null) {
                    this.rows = new XRange(this.worksheet, this.Object.Rows);
                }

                return this.rows;
            }
        }

        /// <summary>
        /// The disposal check sits outside the iterator method because an iterator body only runs
        /// on the first MoveNext, so here the check runs when the enumerator is requested.
        /// </summary>
        public IEnumerator<XRange> GetEnumerator() { VerifyNotDisposed(); return GetEnumeratorIterator(); }

        private IEnumerator<XRange> GetEnumeratorIterator() {
            foreach (dynamic r in (IEnumerable)this.Object)
            {
                yield return new XRange(worksheet, r);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public bool Equals(XRange other) {
            if (other == null) return false;
            // A null argument is never equal; otherwise two wrappers match when their external
            // addresses are equal.
            return this.FullAddress == other.FullAddress;
        }

        public override bool Equals(object obj) { return this.Equals(obj as XRange); }

        /// <summary>
        /// Built from the same FullAddress as Equals, so equal ranges give equal hash codes.
        /// </summary>
        public override int GetHashCode() { return this.FullAddress.GetHashCode(); }
    }
}
