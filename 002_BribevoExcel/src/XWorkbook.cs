/*
 * Wraps a workbook object, by default the application's active one, and builds its worksheet
 * collection once at construction.
 */
using System;
using Bribevo.Excel.Dynamic;

namespace Bribevo.Excel
{
	public class XWorkbook : ExcelObject
	{
		private readonly XWorksheets sheets;

		public XWorkbook(XApplication application)
			: this(application, (object)application.ActiveBook.Object) { }

		internal XWorkbook(XApplication application, object workbook)
			: base(application, workbook)
		{
			sheets = new XWorksheets(this, Object.Worksheets);
		}

		public XWorksheets Worksheets
		{
			get
			{
				VerifyNotDisposed();
				return sheets;
			}
		}

		protected override void PreReleaseObject()
		{
			// Closes the workbook without saving changes before the base class releases the
			// object.
			Object.Close(false);
			base.PreReleaseObject();
		}
	}
}
