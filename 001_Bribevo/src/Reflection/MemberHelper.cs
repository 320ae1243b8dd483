/*
 * Reflection helpers: typed custom-attribute lookup, and the member named by a lambda expression.
 * Also property lookup by name through a per-type PropertyInfoDictionary kept in a static
 * concurrent cache, so repeated lookups reuse one dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Bribevo.Reflection {

    public static class MemberHelper {

        public static IEnumerable<TAttribute> GetAttribute<TAttribute>(this MemberInfo info, bool inherit = false)
                where TAttribute : Attribute {
            Contract.Requires<ArgumentNullException>(info != null);

            // Each attribute returned by reflection is cast to TAttribute, and the sequence is
            // produced lazily.
            return info.GetCustomAttributes(typeof(TAttribute), inherit)
                    .Select(x => (TAttribute)x);
        }

        public static MemberInfo GetMemberInfo<T>(Expression<Func<T>> expr) {
            Contract.Requires<ArgumentNullException>(expr != null);

            return expr.GetMemberInfoCore();
        }
        /// <summary>
        /// Lambda and Quote nodes are unwrapped until a member access is found. () =&gt; s.Length
        /// yields Length, while () =&gt; s.Length + 1 yields null because its body is an Add node.
        /// </summary>
        private static MemberInfo GetMemberInfoCore(this Expression expr) {
            if (expr == null) {
                return null;
            }
            switch (expr.NodeType) {
                case ExpressionType.Lambda:
                    return ((LambdaExpression)expr).Body.GetMemberInfoCore();
                case ExpressionType.Quote:
                    return ((UnaryExpression)expr).Operand.GetMemberInfoCore();
                case ExpressionType.MemberAccess:
                    return ((MemberExpression)expr).Member;
                default:
                    return null;
            }
        }
        public static PropertyInfo GetPropertyInfo(Type type, string propertyName) {
            Contract.Requires<ArgumentNullException>(type != null);
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
            
            var dict = GetPropertyInfoDictionary(type);
            // An unknown property name gives null rather than an exception.
            if (!dict.Contains(propertyName)) {
                return null;
            }
            return dict[propertyName];
        }
        /// <summary>
        /// One dictionary is built per type and shared after that. The cache is a concurrent
        /// dictionary, so two threads racing on the same type both get the one that was stored.
        /// </summary>
        public static PropertyInfoDictionary GetPropertyInfoDictionary(Type type) {
            Contract.Requires<ArgumentNullException>(type != null);

            return pidCache.GetOrAdd(type, t => new PropertyInfoDictionary(t));
        }

        /// <summary>
        /// Keyed by Type and never cleared, so each dictionary lives as long as the application
        /// domain.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<Type, PropertyInfoDictionary> pidCache = new System.Collections.Concurrent.ConcurrentDictionary<Type, PropertyInfoDictionary>();
    }
}
