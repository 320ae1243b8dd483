/*
 * Supplies projection traits for wrapped iterators: Filter accepts every value and Map applies the
 * mapper, so each element is kept and converted.
 */
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Iteration.Auxiliaries
{
	/// <summary>
	/// 全ての値を変換関数で射影して返します。
	/// </summary>
	/// <typeparam name="TSrc">変換前の値</typeparam>
	/// <typeparam name="TDst">変換後の値</typeparam>
	public sealed class MapTraits<TSrc, TDst> : IIteratorTraits<TSrc, TDst>
	{
		private readonly Func<TSrc, TDst> mapper;

		public MapTraits(Func<TSrc, TDst> mapper) {
			Contract.Requires<ArgumentNullException>(mapper != null);
			this.mapper = mapper;
		}

		public bool Filter(TSrc value) { return true; }
		public TDst Map(TSrc value) { return this.mapper(value); }


		#region ===== Object's Override =====

		/// <summary>
		/// Equal only to another MapTraits of the same type arguments whose mapper delegate is
		/// equal. Hashing on the mapper keeps GetHashCode consistent with this.
		/// </summary>
		public bool Equals(IIteratorTraits<TSrc, TDst> other)
		{
			var impl = other as MapTraits<TSrc, TDst>;
			return impl != null && this.mapper == impl.mapper;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IIteratorTraits<TSrc, TDst>);
		}

		public override int GetHashCode()
		{
			return mapper.GetHashCode();
		}
		#endregion Object's Override =====
	}
}
