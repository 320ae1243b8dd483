/*
 * Receives a worksheet's COM events by registering itself on the worksheet's connection point for
 * the IDocEvents interface. Setup must be called first: it stores the worksheet and calls Advise,
 * keeping the cookie. Of all the event methods, only Change does anything, forwarding the changed
 * target to the worksheet's RaiseRangeChanged. Dispose calls Unadvise with the stored cookie and
 * releases the connection point.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Bribevo.Excel.Events;

[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
[ComVisible(true)]
public sealed class DocEvents : IDocEvents, IEventBindable<XWorksheet>, IDisposable
{
    XWorksheet worksheet;
    IConnectionPoint connectionPoint;
    int connectionCookie;

    public void SelectionChange(object target)
    {
    }

    public void BeforeDoubleClick(object target, ref bool cancel)
    {
    }

    public void BeforeRightClick(object target, ref bool cancel)
    {
    }

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public void Calculate()
    {
    }

    /// <summary>
    /// Events are dropped when Setup has not stored a worksheet yet or when the target is null.
    /// </summary>
    public void Change(object target)
    {
        if (worksheet != null)
        {
            if (target != null)
            {
                worksheet.RaiseRangeChanged(target);
            }
        }
    }

    public void FollowHyperlink(object target)
    {
    }

    public void PivotTableUpdate(object target)
    {
    }

    public void Setup(XWorksheet target)
    {
        worksheet = target;

        // A worksheet object that is not a connection point container is left unsubscribed, and
        // the cookie stays 0.
        var container = target.Object as IConnectionPointContainer;
        if (container != null)
        {
            var id = typeof(IDocEvents).GUID;
            container.FindConnectionPoint(ref id, out connectionPoint);

            if (connectionPoint != null)
            {
                connectionPoint.Advise(this, out connectionCookie);
            }
        }
    }

    public void Dispose()
    {
        // A zero cookie means Advise never ran or Dispose already did, so repeated calls are
        // harmless.
        if (connectionCookie != 0)
        {
            connectionPoint.Unadvise(connectionCookie);
            if (Marshal.IsComObject(connectionPoint))
            {
                Marshal.ReleaseComObject(connectionPoint);
            }
            connectionPoint = null;
            connectionCookie = 0;
        }
    }
}
