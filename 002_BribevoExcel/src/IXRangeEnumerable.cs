using System.Collections.Generic;

namespace Bribevo.Excel
{
	/// <summary>
	/// A sequence of ranges: the cells of a range or sheet, or its rows or columns.
	/// </summary>
	public interface IXRangeEnumerable : IEnumerable<XRange>
	{
	}
}
