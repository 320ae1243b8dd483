using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;
using Bribevo.Messages;

namespace Bribevo.Reflection
{
	/// <summary>
	/// プロパティ名でアクセスするための辞書クラス
	/// </summary>
	public class PropertyInfoDictionary : KeyedCollection<string, PropertyInfo>
	{
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">リフレクションを取得する型</param>
		public PropertyInfoDictionary(Type type)
		{
			// KeyedCollection rejects duplicate keys, so a type that exposes two properties of one
			// name, such as indexer overloads, throws here.
			Array.ForEach(type.GetProperties(), x =>
				{
					this.Add(x);
				});
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 項目のキーとしてプロパティの名前を返す
		/// </summary>
		/// <param name="item">項目</param>
		/// <returns>プロパティの名前</returns>
		protected override string GetKeyForItem(PropertyInfo item)
		{
			return item.Name;
		}

		/// <summary>
		/// 指定した <typeparamref name="TAttribute"/> の値が述語を満足した項目を列挙する
		/// </summary>
		/// <typeparam name="TAttribute">調べる属性</typeparam>
		/// <param name="predicate">述語</param>
		/// <returns>指定した <typeparamref name="TAttribute"/> の値が述語を満足した項目の列</returns>
		public IEnumerable<PropertyInfo> FindByA<TAttribute>(Func<TAttribute, bool> predicate)
			where TAttribute : Attribute
		{
			Contract.Requires<ArgumentNullException>(predicate != null, "predicate");

			// The query is deferred, so attributes are read again each time the result is
			// enumerated.
			return from x in this
				   // プロパティの <TAttribute> を見つけられるだけ見つけて、何かの条件に一致していたら
				   where x.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>().Any(predicate)
				   select x;
		}

		/// <summary>
		/// このインスタンスの要素に対して、属性だけを抽出して、条件式を満足しているかを調べて
		/// そのプロパティの <see cref="PropertyInfo"/> と条件を満足した属性の <typeparamref name="TAttribute"/>
		/// の列を返す
		/// </summary>
		/// <remarks>
		/// 返される列に挙げられている属性はフィルタリングされているから、<c>predicate(t.Item2) == true</c> となる
		/// </remarks>
		/// <typeparam name="TAttribute">調べる属性</typeparam>
		/// <param name="predicate">調べる条件</param>
		/// <returns>条件を満足する属性のコレクション</returns>
		public IEnumerable<Tuple<PropertyInfo, TAttribute>> SelectWithA<TAttribute>(Func<TAttribute, bool> predicate)
			where TAttribute : Attribute
		{
			// A property without the attribute is passed to predicate as null, so predicate must
			// handle null; only the first attribute found is tested.
			return from x in this
				   let t = Tuple.Create(x, x.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>().FirstOrDefault())
				   where predicate(t.Item2)
				   select t;
		}
		#endregion
	}
}
