using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;
using Bribevo.Messages;

namespace Bribevo
{
	/// <summary>
	/// 汎用メソッド
	/// </summary>
	public static class Gate
	{
		#region 静的メソッド
		/// <summary>
		/// 与えられた範囲から外れた index を弾く
		/// </summary>
		/// <param name="index"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		public static void InRange(int index, int min, int max)
		{
			// The upper bound is exclusive, so InRange(5, 0, 5) throws while InRange(4, 0, 5)
			// passes; a min equal to max rejects every index.
			if (index < min || max <= index)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// 与えられたコレクションの有効な範囲から外れた index を弾く
		/// </summary>
		/// <typeparam name="T">コレクションの要素の型</typeparam>
		/// <param name="collection">コレクション</param>
		/// <param name="index">要素の位置</param>
		public static void InRange<T>(int index, ICollection<T> collection)
		{
			// Valid indexes are 0 to Count - 1, so an empty collection rejects every index,
			// including 0.
			if (index < 0 || collection.Count <= index)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// 与えられたコレクションの有効な範囲から外れた index を弾く
		/// </summary>
		/// <param name="collection">コレクション</param>
		/// <param name="index">要素の位置</param>
		public static void InRange(int index, ICollection collection)
		{
			if (index < 0 || collection.Count <= index)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// 与えられたコレクションが空になっていないことを確認する
		/// </summary>
		/// <typeparam name="T">コレクションの要素の型</typeparam>
		/// <param name="collection">コレクション</param>
		/// <exception cref="IndexOutOfRangeException"><paramref name="collection"/>が空でした</exception>
		public static void NotEmpty<T>(ICollection<T> collection)
		{
			// This overload throws IndexOutOfRangeException with no message, while the non-generic
			// overload throws InvalidOperationException.
			if (collection.Count <= 0)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// 与えられたコレクションが空になっていないことを確認する
		/// </summary>
		/// <param name="collection">コレクション</param>
		/// <exception cref="InvalidOperationException"><paramref name="collection"/>が空でした</exception>
		public static void NotEmpty(ICollection collection)
		{
			if (collection.Count <= 0)
			{
				throw new InvalidOperationException(Error.E_NULL_OR_EMPTY);
			}
		}

		/// <summary>
		/// 指定した値が null ではないことを確認する。
		/// </summary>
		/// <typeparam name="T">値の型</typeparam>
		/// <param name="value">値</param>
		/// <exception cref="InvalidOperationException"><typeparamref name="T"/>が<see cref="Nullable{T}"/>で、<paramref name="value"/>に <c>null</c> が格納されています</exception>
		/// <exception cref="InvalidOperationException"><typeparamref name="T"/>が<see cref="Nullable{T}"/>でなく、<paramref name="value"/> が <c>null</c> です</exception>
		/// <returns><paramref name="value"/></returns>
		public static T NotNull<T>(this T value)
		{
			// For a Nullable<T> with no value this compares true; for a value type that is not
			// nullable it is always false, so the value passes.
			if (value == null)
			{
				throw new InvalidOperationException(Error.E_NULL);
			}

			return value;
		}

		/// <summary>
		/// 指定した値が null ではないことを確認する。
		/// </summary>
		/// <typeparam name="T">値の型</typeparam>
		/// <param name="value">値</param>
		/// <param name="exceptionFactory">例外インスタンスをつくるコールバック</param>
		/// <returns><paramref name="value"/></returns>
		public static T NotNull<T>(T value, Func<Exception> exceptionFactory)
		{
			// The factory runs only when value is null, so building the exception costs nothing on
			// the normal path.
			Contract.Requires<ArgumentNullException>(exceptionFactory != null, "exceptionFactory");

			if (value == null)
			{
				// A factory that returns null still produces an exception instead of throwing
				// null.
				throw exceptionFactory() ?? new InvalidOperationException(Error.E_NULL);
			}

			return value;
		}

		/// <summary>
		/// 値が非負値であることを確認する
		/// </summary>
		/// <param name="value">確認する値</param>
		/// <exception cref="ArgumentOutOfRangeException"> <paramref name="value"/> が負値でした </exception>
		public static void Positive(int value)
		{
			// Zero passes despite the name; only negative values are rejected.
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(Error.E_IS_MINUS);
			}
		}

		/// <summary>
		/// オブジェクトが null 出ないことを確認する
		/// </summary>
		/// <param name="obj">確認するオブジェクト</param>
		/// <param name="paramName">引数名</param>
		/// <exception cref="ArgumentNullException"> <paramref name="obj"/> が <c>null</c> でした </exception>
		public static void RequireNotNull(object obj, string paramName = null)
		{
			Requires<ArgumentNullException>(obj != null, paramName);
		}

		/// <summary>
		/// 与えた条件を満足しているかさらに問い合わせ例外を送出する
		/// </summary>
		/// <remarks>
		/// <typeparamref name="TException"/>のインスタンスは以下のコンストラクタを持つ必要があります
		/// <code>
		/// class Example : Exception {
		///		Example(string message);
		/// }
		/// </code>
		/// </remarks>
		/// <example>
		/// <code>
		/// public void SampleMethod(int i) {
		///		Gate.Requires&lt;ArgumentNullException&gt;(i &gt; 0);
		/// }
		/// </code>
		/// </example>
		/// <typeparam name="TException">条件を満足しなかった場合に送出する例外</typeparam>
		/// <param name="condition">条件</param>
		/// <param name="message">例外に添えるメッセージ</param>
		/// <exception cref="TException">条件を満足しなかった場合</exception>
		public static void Requires<TException>(bool condition, string message = null)
			where TException : Exception
		{
			// 条件を満足しなかったら
			if (!condition)
			{
				// 引数にメッセージを指定していなければ
				if (message == null)
				{
					// This needs a public parameterless constructor on TException; without one,
					// Activator itself throws.
					throw Activator.CreateInstance<TException>();
				}
				// 指定していたら
				else
				{
					// The single string goes to whatever one-string constructor TException has, so
					// for ArgumentNullException it becomes the parameter name rather than the
					// message.
					throw Activator.CreateInstance(typeof(TException), message) as TException;
				}
			}
		}

		/// <summary>
		/// 与えられた処理を、例外を送出せずに戻るまで実行する。
		/// 例外を送出した場合には再度実行を試みる。
		/// すべての試行に失敗した場合には、最後に遭遇した例外を送出する。
		/// </summary>
		/// <typeparam name="T">戻り値の型</typeparam>
		/// <param name="func">試行する処理</param>
		/// <param name="retry">試行する回数</param>
		/// <returns><paramref name="func"/>が返した値</returns>
		/// <exception cref="ArgumentException"><paramref name="retry"/>が1以上ではなかった</exception>
		/// <exception cref="ArgumentNullException"><paramref name="func"/>が<c>null</c>だった</exception>
		public static T Retry<T>(Func<T> func, int retry)
		{
			Contract.Requires<ArgumentNullException>(func != null, "func");
			Contract.Requires<ArgumentException>(retry >= 1, "retry");

			Exception lastException = null;
			// retry is the total number of attempts, not the number of extra ones: retry = 3 calls
			// func at most three times.
			for (int i = 0; i < retry; i++)
			{
				try
				{
					// The first successful result returns at once, so later attempts never run.
					return func();
				}
				catch (Exception e)
				{
					lastException = e;
				}
			}

			// Throwing the stored exception resets its stack trace to this line.
			throw lastException;
		}

		/// <summary>
		/// 与えられた処理を、例外を送出せずに戻るまで実行し、戻り値が <c>null</c> でないことを確認する。
		/// 例外を送出した場合には再度実行を試みる。
		/// すべての試行に失敗した場合には、最後に遭遇した例外を送出する。
		/// 戻り値が<c>null</c>だった場合には、<see cref="InvalidOperationException"/>を送出する。
		/// </summary>
		/// <typeparam name="T">戻り値の型</typeparam>
		/// <param name="func">試行する処理</param>
		/// <param name="retry">試行する回数</param>
		/// <returns><paramref name="func"/>が返した値</returns>
		/// <exception cref="ArgumentException"><paramref name="retry"/>が1以上ではなかった</exception>
		/// <exception cref="ArgumentNullException"><paramref name="func"/>が<c>null</c>だった</exception>
		/// <exception cref="InvalidOperationException"><paramref name="func"/>が<c>null</c>を返した</exception>
		public static T RetryNotNull<T>(Func<T> func, int retry)
			where T : class
		{
			// Exceptions from func are retried, but a null result is not; it fails right after the
			// first call that returns it.
			return NotNull(Retry(func, retry));
		}
		#endregion
	}
}
