using System;
using System.Diagnostics.Contracts;
using Bribevo.Iteration.Auxiliaries;
using Bribevo.Messages;

namespace Bribevo.Iteration.Auxiliaries
{
	/// <summary>
	/// イテレータのラップクラス
	/// </summary>
	/// <typeparam name="TSrc">元になるイテレータの要素型</typeparam>
	/// <typeparam name="TDst">ラップして返す要素型</typeparam>
	public sealed class WrappedIterator<TSrc, TDst> : IIterator<TDst>, ICloneable
	{
		// このクラスは TDst で包んだ TSrc のイテレータ
		private IIterator<TSrc> it;

		// it に対応するイテラブル
		private readonly IIterable<IIterator<TSrc>> source;

		// TSrc(it の参照型)から TDst を生成して返すための委譲
		private readonly IIteratorTraits<TSrc, TDst> traits;

		/// <summary>
		/// ラップするコンストラクタ
		/// </summary>
		/// <param name="source">元になるオブジェクトの参照</param>
		/// <param name="it">実際のイテレータ</param>
		/// <param name="traits">元から包むデータを作る為の委譲</param>
		public WrappedIterator(IIterable<IIterator<TSrc>> source, IIterator<TSrc> it, IIteratorTraits<TSrc, TDst> traits)
		{
			Contract.Requires<ArgumentNullException>(source != null, "source");
			Contract.Requires<ArgumentNullException>(it != null, "it");
			Contract.Requires<ArgumentNullException>(traits != null, "traits");

			this.it = it;
			this.source = source;
			this.traits = traits;

			// Like MoveNext, start on an element the traits accept or on the end.
			while (InRange && !traits.Filter(it.Current))
			{
				it.MoveNext();
			}
		}

		/// <summary>
		/// 通常オブジェクトの <c>Equals</c> と分けるためのメソッド
		/// </summary>
		/// <param name="other">比較対象</param>
		/// <returns>
		/// <paramref name="other"/>が <see cref="WrappedIterator{TSrc, TDst}"/> で、
		/// かつラップしている要素が同じ、そして使用している添え字が同じ場合には <c>true</c>
		/// </returns>
		private bool EqualsCore(WrappedIterator<TSrc, TDst> other)
		{
			// Two wrappers are equal only when both their positions and their traits match; source
			// is not compared.
			if (it.Equals(other.it))
			{
				return traits.Equals(other.traits);
			}

			return false;
		}

		#region IIterator<T> メンバ
		/// <summary>
		/// 現在の要素を返す
		/// </summary>
		/// <exception cref="InvalidOperationException">イテレータが無効な範囲を示していた</exception>
		public TDst Current
		{
			// Each read maps the current source element anew, so nothing is cached between reads.
			get { return traits.Map(it.Current); }
		}

		/// <summary>
		/// 進める
		/// </summary>
		/// <param name="diff">進める距離</param>
		/// <returns><paramref name="diff"/>だけ動いた場合には <c>true</c>、それ以外は <c>false</c></returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="diff"/>が負値だった</exception>
		public bool Advance(int diff)
		{
			Gate.Positive(diff);

			// Stepping stops early at the end of the range, so the loop counts down only the steps
			// actually taken.
			for (; diff != 0 && InRange; diff--)
			{
				MoveNext();
			}

			// true only when every requested step was made; Advance(0) always returns true.
			return (diff == 0);
		}

		/// <summary>
		/// 偏り値を返す
		/// </summary>
		public int? Bias
		{
			get { return it.Bias; }
		}

		/// <summary>
		/// 対象のコレクションを返す
		/// </summary>
		public object Container
		{
			get { return source; }
		}
		#endregion

		#region IIterator メンバ
		/// <summary>
		/// 現在の要素を返す
		/// </summary>
		/// <exception cref="InvalidOperationException">イテレータが無効な範囲を示していた</exception>
		object IIterator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// <paramref name="other"/>との距離を返す
		/// </summary>
		/// <remarks>
		/// 同じテンプレート引数を使用して、同じクラスのインスタンスを<c>this</c>と引数で指定してた場合には、<c>0</c>が返る
		/// 例えば、前から n 番目のある位置から、数えられない位置を引数に指定した場合には、<c>n</c>が返る
		/// <c>end</c>よりも後ろの位置などは数えられないため <c>null</c> が返る
		/// 見ている要素や順序(イテレータがリストを前から走査しているか、後ろから走査しているか)は考慮しない
		/// </remarks>
		/// <param name="other">このインスタンスからの距離を測定する対象</param>
		/// <returns>測定できる場合には距離、測定できない場合にはnull</returns>
		/// <exception cref="ArgumentNullException"><paramref name="other"/>が <c>null</c> だった</exception>
		public int? Distance(IIterator other)
		{
			Contract.Requires<ArgumentNullException>(other != null, "other");

			// Distance is counted only for another wrapper of the same type arguments or an object
			// whose type matches source; any other iterator gives null.
			if (other is WrappedIterator<TSrc, TDst> || other.GetType() == source.GetType())
			{
				int result = 0;

				// Stepping a copy leaves this instance's position unchanged.
				WrappedIterator<TSrc, TDst> _it = Utility.Copy(this);
				while (_it.InRange && !_it.Equals(other))
				{
					_it.MoveNext();
					result++;
				}

				return result;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// このインスタンスと指定したインスタンスとが等しいか
		/// </summary>
		/// <param name="other">比較対象のイテレータ</param>
		/// <returns>一致した場合には <c>true</c>、それ以外は <c>false</c></returns>
		public bool Equals(IIterator other)
		{
			// null は InRange を見る
			if (other == null) return !InRange;

			// Wrapped クラスで対体ならば true
			if (other is WrappedIterator<TSrc, TDst>)
			{
				return EqualsCore((WrappedIterator<TSrc, TDst>)other);
			}

			// それ以外は何がしかハンドリングしているオブジェクトと比較する必要がある
			// EqualsCore は ロジックが違うのでここでは false を返す
			return false;
		}

		/// <summary>
		/// 有効な範囲のだったら true
		/// </summary>
		public bool InRange
		{
			get { return Iterable.InRange(source, it); }
		}

		/// <summary>
		/// 進める
		/// </summary>
		/// <exception cref="InvalidOperationException">イテレータが無効な範囲を示していた</exception>
		public void MoveNext()
		{
			if (Iterable.MoveNext(source, it))
			{
				// After the step, elements the traits filter rejects are skipped, so Current
				// always refers to an accepted element or to the end.
				while (InRange && !traits.Filter(it.Current))
				{
					it.MoveNext();
				}
			}
		}
		#endregion

		#region ICloneable メンバ
		/// <summary>
		/// コピーを生成する
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone()
		{
			// The copy gets its own copy of it, so moving one never moves the other.
			return new WrappedIterator<TSrc, TDst>(source, Utility.Copy(it), traits);
		}
		#endregion

		#region Object メンバ
		/// <summary>
		/// 比較する
		/// </summary>
		/// <param name="obj">比較対象</param>
		/// <returns>一致した場合には <c>true</c>、それ以外は <c>false</c></returns>
		public override bool Equals(object obj)
		{
			// null は InRange を見る
			if (obj == null) return !InRange;

			// Wrapped クラスで対体ならば true
			if (obj is WrappedIterator<TSrc, TDst>)
			{
				return EqualsCore((WrappedIterator<TSrc, TDst>)obj);
			}

			// それ以外は何がしかハンドリングしているオブジェクトと比較する必要がある
			// EqualsCore は ロジックが違うのでここでは false を返す
			return false;
		}

		/// <summary>
		/// ハッシュ化した値を返す
		/// </summary>
		/// <returns>ハッシュ化した値</returns>
		public override int GetHashCode()
		{
			// Hashing uses traits alone: Equals compares position and traits but not source, so
			// equal iterators share a hash, and so can iterators at different positions.
			return traits.GetHashCode();
		}
		#endregion
	}
}
