using System;

using Bribevo.Iteration;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// ルールの構文解析結果。
	/// </summary>
	/// <typeparam name="T">トークンが実装するインターフェース</typeparam>
	public struct RuleResult<T>
		where T : IEquatable<T>
	{
		/// <summary>
		/// 内部的に使用される変数
		/// </summary>
		public readonly IBidirectionalIterator<T> Iterator;

		/// <summary>
		/// 現在の式が構文解析に成功したかどうか
		/// </summary>
		public readonly bool Match;

		/// <summary>
		/// 構文解析の結果を得る
		/// </summary>
		/// <param name="it">次に構文解析する語</param>
		/// <param name="match">構文解析に成功したかどうか</param>
		public RuleResult(IBidirectionalIterator<T> it, bool match)
		{
			// The iterator is copied so the result keeps the position at creation even if the
			// caller's iterator advances later.
			Iterator = Utility.Copy(it);
			Match = match;
		}
	}
}
