/*
 * Supplies filter-only traits for wrapped iterators: Filter passes each value to the predicate and
 * Map returns it unchanged, so matching values are kept and none are transformed.
 */
using Bribevo.Iteration.Auxiliaries;
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Iteration.Auxiliaries
{
	/// <summary>
	/// 条件に合致した値を返します。
	/// </summary>
	/// <typeparam name="TValue">要素毎に保持する値</typeparam>
	/// <example>FilterTraits[string] FilterTraits{string}(str => "bribevo" == str);</example>
	public sealed class FilterTraits<TValue> : IIteratorTraits<TValue, TValue>
	{
		private readonly Func<TValue, bool> predicate;

		public FilterTraits(Func<TValue, bool> predicate) {
			Contract.Requires<ArgumentNullException>(predicate != null);
			this.predicate = predicate;
		}
		
		public bool Filter(TValue value) { return this.predicate(value); }
		public TValue Map(TValue value) { return value; }


		#region ===== Object's Override =====

		/// <summary>
		/// Equal only to another FilterTraits whose predicate delegate is equal, so MapTraits and
		/// other traits types never match. GetHashCode hashes the same delegate, so it agrees with
		/// this test.
		/// </summary>
		public bool Equals(IIteratorTraits<TValue, TValue> other)
		{
			var impl = other as FilterTraits<TValue>;
			return impl != null && this.predicate == impl.predicate;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IIteratorTraits<TValue, TValue>);
		}

		public override int GetHashCode()
		{
			return predicate.GetHashCode();
		}
		#endregion Object's Override =====
	}
}
