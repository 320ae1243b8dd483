/*
 * Wraps a workbook's sheets collection and hands out a fresh XWorksheet wrapper, tied to the same
 * workbook, for each sheet requested by position or reached during enumeration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Excel {
    public class XWorksheets : ExcelObject, IEnumerable<XWorksheet> {
        readonly XWorkbook workbook;

        internal XWorksheets(XWorkbook workbook, object sheets)
            : base(workbook.Application, sheets) {
            this.workbook = workbook;
        }

        public XWorksheet this[int index] {
            get {
                Contract.Requires<IndexOutOfRangeException>(0 <= index, "index");
                VerifyNotDisposed();
                // Shifts the zero-based index to the one-based collection position, so index 0
                // reads Object[1], the first sheet; each call builds a new wrapper, so two reads
                // of one index give separate objects with separate event bindings.
                return new XWorksheet(workbook, Object[index + 1]);
            }
        }

        public int Count {
            get { return Object.Count; }
        }

        public XWorkbook Workbook { get { return workbook; } }

        public IEnumerator<XWorksheet> GetEnumerator() {
            VerifyNotDisposed();
            foreach (object sheet in Object) {
                yield return new XWorksheet(workbook, sheet);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
