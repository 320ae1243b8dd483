/*
 * Gives LINQ-like operations over iterables described by Begin and End iterators. Any and both
 * ForEach overloads walk from a copy of Begin until the iterator leaves its range or equals End.
 * Select and Where only wrap the source with MapTraits or FilterTraits inside new iterables, so no
 * element is read until those iterables are walked. WhenEmpty builds on Any.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using Bribevo.Iteration.Auxiliaries;

namespace Bribevo.Iteration
{
	/// <summary>
	/// クラス<see cref="IIterable"/>を拡張するメソッドを提供する、静的クラスです。
	/// </summary>
	public static class LinqToIterable
	{
		/// <summary>
		/// IIterableインスタンスの列が空かどうかを調査します。
		/// </summary>
		/// <param name="source">対象のIIterableインスタンス列</param>
		/// <returns>IIterableの列が空ならfalse、それ以外ならtrue</returns>
		public static bool Any(this IIterable<IIterator> source)
		{
			Contract.Requires<ArgumentNullException>(source != null);

			// Reports elements only when the first iterator is inside its range and not already at
			// End. For example, a Begin that is out of range counts as empty even if End differs
			// from it.
			var it = source.Begin();
			return it.InRange && !it.Equals(source.End());
		}

		/// <summary>
		/// 走査列の各要素が保持する要素に対して、指定された処理を実行します。
		/// </summary>
		/// <typeparam name="T">走査列の各要素が保持する要素の型</typeparam>
		/// <typeparam name="TResult">結果の型</typeparam>
		/// <param name="action">各要素の値に対して実行する関数</param>
		/// <returns>操作対象の走査イテレータ列をそのまま返す</returns>
		public static IIterable<IIterator<T>> ForEach<T, TResult>(this IIterable<IIterator<T>> source, Action<IIterator<T>, IIterator<T>> action)
		{
			Contract.Requires<ArgumentNullException>(source != null);
			Contract.Requires<ArgumentNullException>(action != null);

			var iter = source.Begin();
			var end = source.End();
			// The loop has two stop conditions: leaving the range or matching end. On each call
			// the action receives the current iterator and a fresh copy of end.
			for (var cur = Utility.Copy(iter); cur.InRange && !cur.Equals(end); cur.MoveNext())
				action(cur, Utility.Copy(end));
			return source;
		}

		/// <summary>
		/// 走査列の各要素が保持する要素に対して、指定された処理を実行します。
		/// </summary>
		/// <typeparam name="T">走査列の各要素が保持する要素の型</typeparam>
		/// <typeparam name="TResult">結果の型</typeparam>
		/// <param name="action">各要素の値に対して実行する関数</param>
		/// <returns>操作対象の走査イテレータ列をそのまま返す</returns>
		public static IIterable<IIterator<T>> ForEach<T, TResult>(this IIterable<IIterator<T>> source, Action<T> action)
		{
			Contract.Requires<ArgumentNullException>(source != null);
			Contract.Requires<ArgumentNullException>(action != null);

			var iter = source.Begin();
			var end = source.End();
			// Same loop as the other overload, but the action gets only the current value, read
			// through Current. Returning source lets calls be chained.
			for (var cur = Utility.Copy(iter); cur.InRange && !cur.Equals(end); cur.MoveNext())
				action(cur.Current);
			return source;
		}

		/// <summary>
		/// 走査列の各要素が保持する要素を別の形式に射影します。
		/// </summary>
		/// <typeparam name="TSrc">走査列の各要素が保持する要素の型</typeparam>
		/// <typeparam name="TDst">射影する結果の形式</typeparam>
		/// <param name="selector">走査列の各要素が保持する要素に適用する変換関数</param>
		/// <returns>射影の結果を適用した、走査列</returns>
		/// <exception cref="ArgumentNullException">コレクション、または変換関数がnull</exception>
		public static IIterable<WrappedIterator<TSrc, TDst>> Select<TSrc, TDst>(
			IIterable<IIterator<TSrc>> source,
			Func<TSrc, TDst> selector)
		{
			Contract.Requires<ArgumentNullException>(source != null);
			Contract.Requires<ArgumentNullException>(selector != null);

			// One traits instance is shared by the begin and end wrappers. source.Begin() and
			// source.End() are called again each time a lambda runs, not once here.
			var traits = new MapTraits<TSrc, TDst>(selector);
			return new AnonymousIterable<WrappedIterator<TSrc, TDst>>(
				() => new WrappedIterator<TSrc, TDst>(source, source.Begin(), traits),
				() => new WrappedIterator<TSrc, TDst>(source, source.End(), traits));
		}

		/// <summary>
		/// Runs action only when Any reports no elements, so it keeps Any's rule that an
		/// out-of-range Begin means empty.
		/// </summary>
		public static void WhenEmpty(IIterable<IIterator> source, Action action)
		{
			Contract.Requires<ArgumentNullException>(action != null);
			if (!source.Any())
				action();
		}

		/// <summary>
		/// 走査列から条件を満たす要素だけを抽出します。
		/// </summary>
		/// <typeparam name="T">走査列の要素の型</typeparam>
		/// <param name="predicate">要素が条件を満たすか調査する検定。調査を通過した要素のみ走査する</param>
		/// <returns>検定を通過した要素だけを走査する走査列</returns>
		public static IIterable<WrappedIterator<T, T>> Where<T>(IIterable<IIterator<T>> source, Func<T, bool> predicate)
		{
			Contract.Requires<ArgumentNullException>(source != null);
			Contract.Requires<ArgumentNullException>(predicate != null);

			var traits = new FilterTraits<T>(predicate);
			return new AnonymousIterable<WrappedIterator<T, T>>(
				() => new WrappedIterator<T, T>(source, source.Begin(), traits),
				() => new WrappedIterator<T, T>(source, source.End(), traits));
		}
	}///LinqToIterable
}
