/*
 * Exposes an XRange as a dynamic object whose index and member accesses read or write sub-ranges
 * of it, and raises PropertyChanged after each successful write. Index arguments resolve to a
 * sub-range through TryGetRangeByIndexes, and member names resolve through the range's string
 * indexer. Failures in lookup or assignment are turned into a false return rather than an
 * exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;

namespace Bribevo.Excel.Dynamic;

public class DynamicXRange : DynamicObject, INotifyPropertyChanged
{
    private readonly XRange range;

    public DynamicXRange(XRange range)
    {
        Contract.Requires<ArgumentNullException>(range != null, "range");
        this.range = range;
    }

    /// <summary>
    /// Casting each index to dynamic makes the runtime pick the XRange indexer overload that
    /// matches the argument's actual type, so ints and strings both work; one or two indexes are
    /// accepted, and anything else, or a failed lookup, gives false and a null range.
    /// </summary>
    private bool TryGetRangeByIndexes(object[] indexes, out XRange result)
    {
        try
        {
            if (indexes.Length == 1)
            {
                // one or two will do
                result = range[(dynamic)indexes[0]];
                return true;
            }
            else if (indexes.Length == 2)
            {
                // one or two will do
                result = range[(dynamic)indexes[0], (dynamic)indexes[1]];
                return true;
            }

            result = null;
            return false;
        }
        catch (Exception)
        {
            result = null;
            return false;
        }
    }

    public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
    {
        // The sub-range's Value is what the caller receives; when lookup fails, false lets the
        // binder raise its usual error.
        XRange target = null;
        if (TryGetRangeByIndexes(indexes, out target))
        {
            return DynamicUtility.AssignValue(binder, out result, target.Value);
        }

        result = null;
        return false;
    }

    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
        try
        {
            object value = range[binder.Name, (string)null].Value;
            return DynamicUtility.AssignValue(binder, out result, value);
        }
        catch (Exception)
        {
            result = null;
            return false;
        }
    }

    /// <summary>
    /// Subscribers receive the written range's address as the property name here, but the member
    /// name in TrySetMember, so both forms must be handled by listeners.
    /// </summary>
    public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
    {
        XRange target = null;
        if (TryGetRangeByIndexes(indexes, out target) && target != null)
        {
            target.Value = value;
            NotifyPropertyChanged(target.GetAddress(false, false, false));
            return true;
        }
        return false;
    }

    public override bool TrySetMember(SetMemberBinder binder, object value)
    {
        try
        {
            var r = range[binder.Name, (string)null];
            r.Value = value;
            NotifyPropertyChanged(binder.Name);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Copying the handler to a local keeps it from turning null between the check and the call;
    /// exceptions thrown by handlers are swallowed so the write is still reported as successful.
    /// </summary>
    void NotifyPropertyChanged(string propertyName)
    {
        try
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        catch (Exception)
        {
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
