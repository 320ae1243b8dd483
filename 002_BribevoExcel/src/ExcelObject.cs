/*
 * Base for the Excel wrapper objects: each one holds its owning XApplication and is added to that
 * application's Container when constructed. Object is retyped as dynamic so subclasses can make
 * late-bound calls on the wrapped object.
 */
using System;
using System.Diagnostics.Contracts;
using Bribevo.Automation;

namespace Bribevo.Excel;

public abstract class ExcelObject : AutomationObject
{
    readonly XApplication application;

    protected ExcelObject(XApplication application, object obj)
        : base(obj)
    {
        Contract.Requires<ArgumentNullException>(application != null, "application");
        Contract.Requires<ArgumentNullException>(obj != null, "obj");

        this.application = application;
        application.Container.Add(this);
    }

    public XApplication Application
    {
        get { return application; }
    }
    protected internal new dynamic Object
    {
        get { return base.Object; }
    }
}
