// Stand-in for the spreadsheet application: its direction constants, with the application's values.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlDirection
    {
        xlUp = -4162,
        xlDown = -4121,
        xlToLeft = -4159,
        xlToRight = -4161,
    }
}
