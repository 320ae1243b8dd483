// Stand-in for the spreadsheet application (COM "Excel.Application"): a plain in-memory
// application with only the members that 002_BribevoExcel calls. It is not the real program.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook { get; internal set; }

        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;

        public bool Visible { get; set; }

        public bool CutCopyMode { get; set; }

        public void Quit()
        {
            foreach (Workbook book in Workbooks.ToList())
            {
                book.Close(false);
            }
        }
    }
}
