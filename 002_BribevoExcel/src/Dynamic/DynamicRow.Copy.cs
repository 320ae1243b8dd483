namespace Bribevo.Excel.Dynamic;

public partial class DynamicRow
{
    /// <summary>
    /// The copy walks the same grid and starts on the same row.
    /// </summary>
    private DynamicRow(DynamicRow other)
        : this(other.grid, other.CurrentRow)
    {
    }
}
