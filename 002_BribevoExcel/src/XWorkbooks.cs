/*
 * Wraps a workbook collection object and hands back XWorkbook wrappers for workbooks reached by
 * index, key, creation, opening or enumeration. Each access builds a fresh wrapper that shares
 * this collection's Application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Excel
{
    public class XWorkbooks : ExcelObject, IEnumerable<XWorkbook>
    {
        internal XWorkbooks(XApplication application, object workbooks)
            : base(application, workbooks)
        {
        }

        /// <summary>
        /// A new wrapper is built on every read, so two reads of one index give distinct XWorkbook
        /// instances.
        /// </summary>
        public XWorkbook this[int index] => new XWorkbook(Application, Object[index]);

        public XWorkbook this[string key] => new XWorkbook(Application, Object[key]);

        public int Count => Object.Count;

        public XWorkbook CreateNew()
        {
            object book = Object.Add();
            return new XWorkbook(Application, book);
        }

        public XWorkbook Open(string filepath)
        {
            Contract.Requires<ArgumentNullException>(filepath != null, nameof(filepath));
            // The existence check means a missing path raises FileNotFoundException before the
            // wrapped Open is called.
            if (!System.IO.File.Exists(filepath))
            {
                throw new System.IO.FileNotFoundException(Bribevo.Messages.Error.E_FILE_NOT_FOUND, filepath);
            }
            object wb = Object.Open(filepath);
            return new XWorkbook(Application, wb);
        }

        public IEnumerator<XWorkbook> GetEnumerator()
        {
            // Wrappers are built lazily, one per item as the caller advances.
            foreach (var book in Object)
            {
                yield return new XWorkbook(Application, book);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
