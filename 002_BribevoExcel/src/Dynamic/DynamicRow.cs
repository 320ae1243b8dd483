/*
 * Wraps a grid row as a dynamic object so callers can read and write its cells by integer column
 * index or by member name. Every access goes to the grid at the current CurrentRow, so one
 * instance can move over rows by changing that number.
 */
using System;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;

namespace Bribevo.Excel.Dynamic;

public partial class DynamicRow : DynamicObject
{
    private readonly IXGrid grid;

    internal DynamicRow(IXGrid grid, int currentRow = 0)
    {
        this.grid = grid;
        CurrentRow = currentRow;
    }

    public DynamicRow Copy() => new DynamicRow(this);

    public int CurrentRow { get; set; }

    public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
    {
        // A single int index reads that column of the current row; any other index shape yields
        // false as the value instead of failing.
        return DynamicUtility.AssignValue(binder, out result, _ =>
        {
            return indexes.Length == 1 && indexes[0] is int ? grid[CurrentRow, (int)indexes[0]].Value : false;
        });
    }

    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
        return DynamicUtility.AssignValue(binder, out result, b => grid[CurrentRow, b.Name].Value);
    }

    /// <summary>
    /// Only a single int index is accepted; returning false, including after a swallowed exception,
    /// makes the runtime binder report the assignment as unsupported.
    /// </summary>
    public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
    {
        try
        {
            if (indexes.Length == 1 && indexes[0] is int)
            {
                grid[CurrentRow, (int)indexes[0]].Value = value;
                return true;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// The member name picks the column, so row.Price = 5 writes grid[CurrentRow, "Price"].
    /// </summary>
    public override bool TrySetMember(SetMemberBinder binder, object value)
    {
        try
        {
            grid[CurrentRow, binder.Name].Value = value;
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
