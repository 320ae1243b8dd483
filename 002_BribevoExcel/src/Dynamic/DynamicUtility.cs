/*
 * Helpers that set a dynamic binder's out result. A null value becomes the default of the binder's
 * return type for value types, or null otherwise. Any exception during this step yields false with
 * a null result.
 */
using System;
using System.Dynamic;
using Bribevo.Reflection;

namespace Bribevo.Excel.Dynamic
{
	internal class DynamicUtility
	{
		/// <summary>
		/// Runs the value factory with the binder first, then assigns its result.
		/// </summary>
		public static bool AssignValue<TBinder>(TBinder binder, out object result, Func<TBinder, object> value)
			where TBinder : DynamicMetaObjectBinder
		{
			return AssignValue(binder, out result, value(binder));
		}

		public static bool AssignValue(DynamicMetaObjectBinder binder, out object result, object value)
		{
			try
			{
				var type = binder.ReturnType;
				if (value == null)
				{
					result = type.IsValueType
						? TypeHelper.GetDefaultOf(type)
						: null;
					return true;
				}
				result = value;
				return true;
			}
			catch (Exception)
			{
				result = null;
				return false;
			}
		}
	}
}
