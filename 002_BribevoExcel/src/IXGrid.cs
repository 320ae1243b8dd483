/*
 * A disposable, enumerable grid of XRange cells, indexed by row and by a column given as either a
 * number or a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bribevo.Excel.Iteration;
using Microsoft.Office.Interop.Excel;

namespace Bribevo.Excel
{
	public interface IXGrid : IXRangeEnumerable, IEnumerable<XRange>, IDisposable
	{
		XRange this[int rowIndex, int columnIndex] { get; }
		XRange this[int rowIndex, string columnIndex] { get; }
		XRange Columns { get; }
		XRange Rows { get; }
	}
}
