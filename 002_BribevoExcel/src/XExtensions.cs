/*
 * Extension helpers over grids and ranges. Each public method checks its arguments at once and
 * then hands off to a private iterator, because checks inside an iterator would not run until
 * enumeration starts. Row enumeration reads the row count once, at the first MoveNext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Dynamic;
using Bribevo.Iteration;
using Microsoft.CSharp.RuntimeBinder;
using Bribevo.Excel.Iteration;
using Bribevo.Excel.Dynamic;

namespace Bribevo.Excel;

public static class XExtensions
{
    public static IIterable<XRangeLinerIterator> GetRowsIterable(this IXGrid grid)
    {
        Contract.Requires<ArgumentNullException>(grid != null, "grid");

        var rows = grid.Rows;
        return new XRangeLinerIterable(rows, rows.Count, XDirection.Down);
    }

    public static IEnumerable<object> ToDynamicRows(this IXGrid source)
    {
        Contract.Requires<ArgumentNullException>(source != null, "source");

        return ToDynamicRowsIterator(source);
    }
    /// <summary>
    /// A new DynamicRow is created for each index, so the yielded rows can be kept and used
    /// independently.
    /// </summary>
    private static IEnumerable<object> ToDynamicRowsIterator(this IXGrid source)
    {
        var count = source.Rows.Count;
        for (int i = 0; i < count; i++)
        {
            yield return new DynamicRow(source, i);
        }
    }

    public static IEnumerable<TModel> ToModels<TModel>(this IXGrid source, Func<object, TModel> rowToModel)
    {
        Contract.Requires<ArgumentNullException>(source != null, "source");
        Contract.Requires<ArgumentNullException>(rowToModel != null, "rowToModel");

        return ToModelsIterator<TModel>(source, rowToModel);
    }
    /// <summary>
    /// One DynamicRow is reused and its CurrentRow is advanced after each callback, so rowToModel
    /// must copy what it needs; a kept reference later points at a different row.
    /// </summary>
    private static IEnumerable<TModel> ToModelsIterator<TModel>(this IXGrid source, Func<object, TModel> rowToModel)
    {
        var count = source.Rows.Count;
        var row = new DynamicRow(source, 0);
        for (int i = 0; i < count; i++)
        {
            yield return rowToModel(row);
            row.CurrentRow++;
        }
    }

    public static XRange To(this XRange begin, XRange end)
    {
        Contract.Requires<ArgumentNullException>(begin != null, "begin");
        Contract.Requires<ArgumentNullException>(end != null, "end");

        return begin.Worksheet.Range(begin, end);
    }

    public static XRange ToEnd(this XRange begin, XDirection dir)
    {
        Contract.Requires<ArgumentNullException>(begin != null, "begin");
 
        // End[(int)dir] asks the COM range for the edge cell in that direction; this temporary
        // wrapper is disposed in the finally block once the combined range has been built from it.
        var end = new XRange(begin.Worksheet, (object)begin.Object.End[(int)dir]);
        try
        {
            return To(begin, end);
        }
        finally
        {
            end.Dispose();
        }
    }
}
