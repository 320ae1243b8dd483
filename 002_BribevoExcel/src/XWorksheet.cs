/*
 * Wraps one sheet object from the workbook's application and exposes its cells, name, ranges and
 * change notifications as XRange values. A single XRange over the whole cell area is built in the
 * constructor and shared by Cells, both indexers, Rows, Columns and enumeration. Change
 * notification is bound lazily: the first handler added to RangeChanged creates a DocEvents and
 * sets it up with this sheet. That binding stays in place until PreReleaseObject disposes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Bribevo.Excel.Events;

namespace Bribevo.Excel {
    public class XWorksheet : ExcelObject, IEventBinding, IXGrid, IXRangeEnumerable, IEnumerable<XRange> {
        /// <summary>
        /// Null until the first subscription or an explicit SetupEventBinding call; it stays set
        /// after all handlers are removed.
        /// </summary>
        private DocEvents docEvents = null;

        private event Action<XRange> rangeChanged;
        public event Action<XRange> RangeChanged {
            add {
                SetupEventBinding();
                rangeChanged += value;
            }
            remove {
                rangeChanged -= value;
            }
        }

        /// <summary>
        /// Wraps the raw range in a new XRange on every call, then reads the handler into a local
        /// before the null check, so an unsubscribe in between cannot leave a null delegate to
        /// invoke.
        /// </summary>
        internal void RaiseRangeChanged(object range) {
            var xrange = new XRange(this, range);
            var handler = rangeChanged;
            if (handler != null && EventsEnabled)
                handler(xrange);
        }

        /// <summary>
        /// When false, notifications are dropped rather than queued, and turning it back on does
        /// not replay them.
        /// </summary>
        public bool EventsEnabled { get; set; } = true;

        public void SetupEventBinding() {
            // The null guard makes repeated calls, one per subscription, bind only once.
            if (docEvents == null) {
                docEvents = new DocEvents();
                docEvents.Setup(this);
            }
        }

        readonly XWorkbook workbook;
        readonly XRange cells;

        internal XWorksheet(XWorkbook workbook, object worksheet)
            : base(workbook.Application, worksheet) {
            this.workbook = workbook;
            // Built once here, so every view this sheet exposes shares this one wrapper.
            this.cells = new XRange(this, Object.Cells);
        }

        public XRange Cells {
            get {
                VerifyNotDisposed();
                return cells;
            }
        }

        public string Name {
            get {
                VerifyNotDisposed();
                return Object.Name;
            }
            set {
                VerifyNotDisposed();
                Object.Name = value;
            }
        }

        public XRange Range(XRange begin, XRange end) {
            Contract.Requires<ArgumentNullException>(begin != null, "begin");
            Contract.Requires<ArgumentNullException>(end != null, "end");
            VerifyNotDisposed();
            // Both addresses go to the sheet's Range, which yields the block spanning them.
            object range = Object.Range(begin.Address, end.Address);
            return new XRange(this, range);
        }

        public XWorkbook Workbook { get { return workbook; } }

        protected override void PreReleaseObject() {
            // The event binding is disposed before the base release step runs.
            if (docEvents != null)
                docEvents.Dispose();
            base.PreReleaseObject();
        }

        //
        // IXGrid
        //
        public XRange this[int rowIndex, int columnIndex] {
            get {
                // Row and column indexes here are zero-based, like XRange's, which the cells indexer shifts.
                Gate.Positive(rowIndex);
                Gate.Positive(columnIndex);
                VerifyNotDisposed();
                return cells[rowIndex, columnIndex];
            }
        }

        public XRange this[int rowIndex, string columnIndex] {
            get {
                Contract.Requires<ArgumentNullException>(columnIndex != null, "columnIndex");
                Gate.Positive(rowIndex);
                VerifyNotDisposed();
                return cells[rowIndex, columnIndex];
            }
        }

        public XRange Columns {
            get {
                VerifyNotDisposed();
                return cells.Columns;
            }
        }

        public XRange Rows {
            get {
                VerifyNotDisposed();
                return cells.Rows;
            }
        }

        public IEnumerator<XRange> GetEnumerator() {
            VerifyNotDisposed();
            return cells.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
