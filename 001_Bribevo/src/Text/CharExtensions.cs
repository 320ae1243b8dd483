using System;
using System.Globalization;

namespace Bribevo.Text
{
	/// <summary>
	/// <see cref="Char"/> に対する拡張メソッド
	/// </summary>
	public static class CharExtensions
	{
		#region 静的メソッド
		/// <summary>
		/// Unicode の <c>CJK UnifiedIdeographs</c> 範囲内にあるかどうか
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>Unicode の <c>CJK UnifiedIdeographs</c> 範囲内にあれば <c>true</c></returns>
		public static bool IsCJKUnifiedIdeographs(this char ch)
		{
			// 2010年現在の情報
			// http://ja.wikipedia.org/wiki/CJK統合漢字
			// http://ja.wikipedia.org/wiki/Unicodeの一覧_(数学)
			return 0x4E00 <= ch && ch <= 0x9FFF;
		}

		/// <summary>
		/// Unicode の <c>CJK UnifiedIdeographs Extension A</c> 範囲内にあるかどうか
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>Unicode の <c>CJK UnifiedIdeographs Extension A</c> 範囲内にあれば <c>true</c></returns>
		public static bool IsCJKUnifiedIdeographsExA(this char ch)
		{
			// 2010年現在の情報
			// http://ja.wikipedia.org/wiki/CJK統合漢字
			return 0x3400 <= ch && ch <= 0x4DBF;
		}

		/// <summary>
		/// Unicode の <c>Hiragana</c> 範囲内にあるかどうか
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>Unicode の <c>Hiragana</c> 範囲内にあれば <c>true</c></returns>
		public static bool IsHiragana(this char ch)
		{
			// 2010年現在の情報
			return 0x3040 <= ch && ch <= 0x309F;
		}

		/// <summary>
		/// Unicode の <c>Katanaka</c> 範囲内にあるかどうか
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>Unicode の <c>Katanaka</c> 範囲内にあれば <c>true</c></returns>
		public static bool IsKatanaka(this char ch)
		{
			// 2010年現在の情報
			// http://ja.wikipedia.org/wiki/カタカナ
			return 0x30A0 <= ch && ch <= 0x30FF;
		}

		/// <summary>
		/// Unicode の <c>LineSeparator</c> か(改行コード)
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>改行コードだったら <c>true</c></returns>
		public static bool IsLineSeparator(this char ch)
		{
			// Only U+2028 has this category; '\n' and '\r' are control characters and return
			// false.
			return (char.GetUnicodeCategory(ch) == UnicodeCategory.LineSeparator);
		}

		/// <summary>
		/// RFC3986(URI の仕様) にある非予約扱い(Unreserved)の文字
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>RFC3986(URI の仕様) にある非予約扱い(<c>Unreserved</c>)の文字なら <c>true</c></returns>
		public static bool IsRfc3986Unreserved(this char ch)
		{
			// ALPHA / DIGIT / "-" / "." / "_" / "~"
			return ('a' <= ch && ch <= 'z') || ('A' <= ch && ch <= 'Z') || ('0' <= ch && ch <= '9') || ("-_.~".IndexOf(ch) >= 0);
		}
		#endregion
	}
}
