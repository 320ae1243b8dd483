  /*
   * Copy clones an ICloneable and casts the result back to its own type; IsFinite is false for NaN
   * and both infinities.
   */
  using System.Diagnostics.Contracts;

  namespace Bribevo
  {
      public static class Utility
      {
          public static T Copy<T>(this T value) where T : class, System.ICloneable
          {
              Contract.Requires<System.ArgumentNullException>(value != null, nameof(value));

              return (T)value.Clone();
          }

          public static bool IsFinite(this double value) => !double.IsInfinity(value) && !double.IsNaN(value);
      }
  }
