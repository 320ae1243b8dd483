/*
 * Reuses the numeric values of XlDirection, so a cast between the two enums keeps the direction.
 */
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.Excel;

namespace Bribevo.Excel
{
	public enum XDirection
	{
		Up = (int)XlDirection.xlUp,
		Down = (int)XlDirection.xlDown,
		ToLeft = (int)XlDirection.xlToLeft,
		ToRight = (int)XlDirection.xlToRight,
	}
}
