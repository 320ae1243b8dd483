/*
 * Base for models whose properties map to cells of one worksheet row. Each instance keeps the row
 * and its row number, and properties read and write through GetValue and SetValue, which find the
 * column from the property's XRowToModelPropertyAttribute. When built with a sheet, a change to a
 * cell in the same row raises PropertyChanged for the property mapped to that column.
 */
using System;
using System.Linq;
using Bribevo.Auxiliaries;
using Bribevo.Linq;
using System.Linq.Expressions;
using Bribevo.Reflection;
using Bribevo.Excel.Dynamic;

namespace Bribevo.Excel
{
    public abstract class XRowToModelBase : NotificationObject
    {
        protected readonly dynamic row;
        protected readonly int rownum;

        protected XRowToModelBase(DynamicRow row)
        {
            this.row = row.Copy();
            // The row number is taken once here and later used to filter sheet change events.
            this.rownum = row.CurrentRow;
        }

        public XRowToModelBase(XWorksheet sheet, DynamicRow row)
            : this(row)
        {
            sheet.RangeChanged += e =>
            {
                if (e.Row == this.rownum)
                {
                    var item = XRowToModelManager.GetPropertyInfoByIndex(GetType(), e.Column);
                    if (item != null)
                    {
                        this.RaisePropertyChanged(item.Name);
                    }
                }
            };
        }

        protected T GetValue<T>(Expression<Func<T>> propertyExpression)
        {
            var me = Gate.NotNull(MemberHelper.GetMemberInfo<T>(propertyExpression));

            return me.GetAttribute<XRowToModelPropertyAttribute>(false)
                     .Select(x =>
                     {
                         object value = this.row[x.Index];
                         // A null cell gives default(T); otherwise the value is converted, so a
                         // cell holding 3.0 read as int yields 3.
                         return value == null ? default(T) :
                                                (T)Convert.ChangeType(value, typeof(T));
                     })
                     .First();
        }

        protected void SetValue<T>(Expression<Func<T>> propertyExpression, T value)
        {
            var me = Gate.NotNull(MemberHelper.GetMemberInfo<T>(propertyExpression));

            me.GetAttribute<XRowToModelPropertyAttribute>(false)
                     .ForEach(x => this.row[x.Index] = value);

            this.RaisePropertyChanged(me.Name);
        }
    }
}
