/*
 * Wraps an Excel automation application object, created from the "Excel.Application" program id
 * passed to the base class. The workbooks wrapper is built once in the constructor and handed out
 * by Workbooks, while ActiveBook and ActiveSheet wrap the current object again on each read.
 * CutCopyMode, Visible and Workbooks check that the wrapper is not disposed before touching the
 * object, and releasing it quits Excel before the base release runs.
 */
using System;

namespace Bribevo.Excel
{
    public sealed class XApplication : Automation.AutomationRootObject
    {
        private readonly XWorkbooks workbooks;

        public XApplication()
            : base("Excel.Application")
        {
            this.workbooks = new XWorkbooks(this, Object.Workbooks);
        }

        /// <summary>
        /// Get the active workbook.
        /// </summary>
        public XWorkbook ActiveBook
        {
            get
            {
                // Each read creates a new wrapper, so two reads never return the same reference.
                return new XWorkbook(this, this.Object.ActiveWorkbook);
            }
        }

        /// <summary>
        /// Get the active sheet.
        /// </summary>
        public XWorksheet ActiveSheet
        {
            get
            {
                // The sheet wrapper is tied to a workbook wrapper read just before it.
                return new XWorksheet(this.ActiveBook, this.Object.ActiveSheet);
            }
        }

        /// <summary>
        /// Get or set the cut copy mode.
        /// </summary>
        public bool CutCopyMode
        {
            set
            {
                this.VerifyNotDisposed();

                this.Object.CutCopyMode = value;
            }
            get
            {
                this.VerifyNotDisposed();

                return this.Object.CutCopyMode;
            }
        }

        /// <summary>
        /// Get or set visible.
        /// </summary>
        public bool Visible
        {
            set
            {
                this.VerifyNotDisposed();

                this.Object.Visible = value;
            }
            get
            {
                this.VerifyNotDisposed();

                return this.Object.Visible;
            }
        }

        /// <summary>
        /// Get the workbooks.
        /// </summary>
        public XWorkbooks Workbooks
        {
            get
            {
                this.VerifyNotDisposed();

                return this.workbooks;
            }
        }

        /// <summary>
        /// Release the object.
        /// </summary>
        /// <param name="obj">Object.</param>
        protected override void ReleaseObject(object obj)
        {
            // Excel is asked to quit while this wrapper still holds its object, and only then does
            // the base release run.
            this.Object.Quit();

            base.ReleaseObject(obj);
        }
    }
}
