using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Linq;

namespace Bribevo.Xml
{
	/// <summary>
	/// <see cref="XElement"/> の属性にアクセスするためのシンタックスシュガー
	/// </summary>
	public class DynamicXAttributes : DynamicObject
	{
		/// <summary>
		/// 要素の参照
		/// </summary>
		private readonly XElement el;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="element">要素の参照</param>
		public DynamicXAttributes(XElement element)
		{
			Contract.Requires<ArgumentNullException>(element != null, "element");

			this.el = element;
		}

		/// <summary>
		/// 引数で得た属性の値を返す
		/// </summary>
		/// <param name="binder">リフレクションのキャッシュ</param>
		/// <param name="result">指定した名前の属性の値の列が代入される</param>
		/// <returns>常に <c>true</c></returns>
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			// Always succeeds: a missing attribute yields an empty sequence, not an error, and the
			// query is deferred, so it reflects the element when it is enumerated.
			result = from x in el.Attributes(binder.Name)
					 select x.Value;
			return true;
		}

		/// <summary>
		/// <see cref="XElement.Attributes()"/> と同様のインスタンスを返す
		/// </summary>
		/// <param name="binder">リフレクションのキャッシュ</param>
		/// <param name="result">属性のコレクションが返る</param>
		/// <returns>変換できた場合は <c>true</c></returns>
		public override bool TryConvert(ConvertBinder binder, out object result)
		{
			// 利用者が各属性を参照できるように 配列で渡す
			if (binder.Type == typeof(XAttribute[]))
			{
				// An array is a snapshot, so later attribute changes do not show in it.
				result = el.Attributes().ToArray();
				return true;
			}

			if (binder.Type == typeof(IEnumerable<XAttribute>) ||
				binder.Type == typeof(System.Collections.IEnumerable))
			{
				// The live sequence is returned here, so it is evaluated lazily against the
				// current element.
				result = el.Attributes();
				return true;
			}

			return base.TryConvert(binder, out result);
		}

		/// <summary>
		/// 配下の要素に対して列挙を行える機能を提供する
		/// </summary>
		/// <param name="binder">リフレクションのキャッシュ</param>
		/// <param name="args">引数なし</param>
		/// <param name="result">結果は <see cref="XAttribute"/> に対しての列挙子</param>
		/// <returns>呼び出せた場合は <c>true</c></returns>
		public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
		{
			switch (binder.Name)
			{
			case "GetEnumerator":
				result = el.Attributes().GetEnumerator();
				return true;
			}

			return base.TryInvokeMember(binder, args, out result);
		}

		/// <summary>
		/// 値を代入する
		/// </summary>
		/// <remarks>
		/// 失敗した場合は <c>false</c> が返るが、致命的なエラー以外は例外を送出しない。
		/// もし、失敗条件が知りたい場合は、ログを出すなどをして失敗の理由を見つける必要がある
		/// </remarks>
		/// <param name="binder">リフレクションのキャッシュ</param>
		/// <param name="value">値</param>
		/// <returns>失敗した場合は <c>false</c></returns>
		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			switch (binder.Name)
			{
			// Assigning GetEnumerator is refused so that it stays usable as a method call.
			case "GetEnumerator":
				return false;
			}

			try
			{
				// SetAttributeValue removes the attribute when value is null and adds it when it
				// is missing.
				el.SetAttributeValue(binder.Name, value);
				return true;
			}
			catch (Exception)
			{
				// Every exception is turned into false, so the caller sees a binder failure
				// without the cause.
				return false;
			}
		}

		/// <summary>
		/// 要素の名前に ".Attributes" を付けて返す
		/// </summary>
		/// <returns>要素の名前に ".Attributes" を付けた文字列</returns>
		public override string ToString()
		{
			// For an element named item this gives "item.Attributes".
			return el.Name + ".Attributes";
		}
	}
}
