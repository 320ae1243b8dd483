  /*
   * Finds the IEnumerable<T> a type implements and derives element types and default values from
   * types. FindIEnumerableT caches the result of a recursive search over arrays, the type's own
   * generic arguments, its interfaces and then its base types; GetElementType reads T from that
   * result.
   */
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.Contracts;
  using System.Linq;
  using System.Linq.Expressions;
  using Bribevo.Linq;

  namespace Bribevo.Reflection
  {
      public static class TypeHelper
      {
          /// <summary>
          /// Shared across threads as a concurrent dictionary; results, including null, are kept per
          /// type for the process lifetime.
          /// </summary>
          private static System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Type> ienumCache = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Type>();

          public static System.Type FindIEnumerableT(System.Type seqType)
          {
              // GetOrAdd throws ArgumentNullException for a null type; the recursive calls inside
              // the core bypass this cache.
              return ienumCache.GetOrAdd(seqType, FindIEnumerableTCore);
          }

          [ContractVerification(false)]
          private static System.Type FindIEnumerableTCore(System.Type seqType)
          {
              // String is treated as a non-sequence even though it implements IEnumerable<char>.
              if (seqType == null || seqType == typeof(string))
                  return null;
              if (seqType.IsArray)
                  return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
              if (seqType.IsGenericType)
              {
                  System.Type[] args = seqType.GetGenericArguments();
                  // Tries IEnumerable<X> for each generic argument X in order and keeps the first
                  // the type can be assigned to: List<int> gives IEnumerable<int>, while
                  // Dictionary<K,V> matches neither argument and goes on to its interfaces.
                  System.Type type = args.SelectFirstOrDefault(x => typeof(IEnumerable<>).MakeGenericType(x), y => y.IsAssignableFrom(seqType));
                  if (type != null)
                  {
                      return type;
                  }
              }
              System.Type[] interfaces = seqType.GetInterfaces();

              return interfaces.SelectFirstAsEnumerable(FindIEnumerableTCore, y => y != null).DefaultIfEmpty(() =>
              {
                  if (seqType.BaseType != null && seqType.BaseType != typeof(object))
                  {
                      return FindIEnumerableTCore(seqType.BaseType);
                  }
                  return null;
              }).First();
          }

          public static object GetDefaultOf(System.Type type)
          {
              Contract.Requires<System.ArgumentNullException>(type != null, nameof(type));

              Expression e = Expression.Default(type);

              // リフレクションによりデフォルト値を取得する。
              LambdaExpression lambda = Expression.Lambda(e);
              // The lambda is compiled on every call; typeof(int) gives a boxed 0 and a reference
              // type gives null.
              return lambda.Compile().DynamicInvoke();
          }

          public static System.Type GetElementType(System.Type seqType)
          {
              System.Type ienum = FindIEnumerableT(seqType);

              if (ienum != null)
              {
                  return ienum.GetGenericArguments()[0];
              }
              else
              {
                  // A type with no IEnumerable<T> is its own element type, so int[] gives int
                  // while string gives string.
                  return seqType;
              }
          }
      }
  }
