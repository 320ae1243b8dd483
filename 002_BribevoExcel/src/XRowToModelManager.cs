/*
 * Finds the property of a model type mapped to a given column index by its
 * XRowToModelPropertyAttribute, returning null when none matches.
 */
using System;
using System.Linq;
using System.Reflection;
using Bribevo.Reflection;

namespace Bribevo.Excel
{
    internal static class XRowToModelManager
    {
        public static PropertyInfo GetPropertyInfoByIndex(Type type, int index)
        {
            return MemberHelper.GetPropertyInfoDictionary(type).FindByA<XRowToModelPropertyAttribute>(a => a.Index == index)
                                                                .FirstOrDefault();
        }
    }
}
