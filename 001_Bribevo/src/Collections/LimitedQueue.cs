/*
 * Keeps at most a fixed number of items in arrival order on a linked list, discarding the oldest
 * when a new one would go past the bound. ForceEnqueue makes room through Dequeue, which takes
 * from the front of the list, and enumeration walks the list from oldest to newest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Collections
{
	/// <summary>
	/// 要素の最大数を指定可能なキューです。
	/// </summary>
	/// <typeparam name="T">保持する型</typeparam>
	public class LimitedQueue<T> : IEnumerable<T>
	{
		private readonly int maxitems;
		private readonly LinkedList<T> inner;

		/// <summary>
		/// <see cref="LimitedQueue{T}"/> クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="maxitems">要素の最大数</param>
		public LimitedQueue(int maxitems)
		{
			Contract.Requires<ArgumentOutOfRangeException>(0 < maxitems);
			this.maxitems = maxitems;
			this.inner = new LinkedList<T>();
		}

		/// <summary>
		/// キューに現在含まれている要素数を取得します。
		/// </summary>
		public int Count { get { return this.inner.Count; } }

		/// <summary>
		/// 要素をキューに加えます。
		/// 要素がキューの上限数を超えたとき、古い要素から順に破棄し上限数を超えないようにします。
		/// </summary>
		/// <param name="item">キューに加える要素</param>
		/// <returns>加えた要素</returns>
		public T ForceEnqueue(T item)
		{
			// Evicts from the front until there is room: with maxitems 3 and [a, b, c], adding d
			// drops a and leaves [b, c, d]. Because the constructor requires maxitems to be at
			// least one, this loop ends.
			while (maxitems <= inner.Count)
				Dequeue();
			inner.AddLast(item);
			return item;
		}

		/// <summary>
		/// キューの先頭に位置する要素を取り出します。
		/// </summary>
		/// <returns>先頭の要素</returns>
		public T Dequeue()
		{
			if (inner.Count <= 0)
				throw new InvalidOperationException();
			var first = inner.First.Value;
			inner.RemoveFirst();
			return first;
		}

		#region ==== IEnumerable Interface ====

		/// <summary>
		/// 要素を順に処理する列挙子を取得します。
		/// </summary>
		/// <returns>要素を順に処理する列挙子インスタンス</returns>
		public IEnumerator<T> GetEnumerator() { return this.inner.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return this.inner.GetEnumerator(); }

		#endregion = IEnumerable Interface =
	}
}
