using System.Runtime.Serialization;
using System.Diagnostics.Contracts;


namespace Bribevo.Auxiliaries
{
	/// <summary>
	/// <see cref="ISerializable"/>インターフェイスを実装するクラスつくるための便利クラス
	/// </summary>
	public static class SerializationHelper
	{
		/// <summary>
		/// 名前指定で値を得る
		/// </summary>
		/// <typeparam name="T">得たい型</typeparam>
		/// <param name="info">オブジェクトのシリアライズされたデータ</param>
		/// <param name="name">名前</param>
		/// <returns>値</returns>
		public static T GetValue<T>(this SerializationInfo info, string name)
		{
			// The cast throws InvalidCastException if the stored value cannot be converted to T.
			return (T)info.GetValue(name, typeof(T));
		}

		/// <summary>
		/// 名前指定で値を得る
		/// </summary>
		/// <typeparam name="T">得たい型</typeparam>
		/// <param name="info">オブジェクトのシリアライズされたデータ</param>
		/// <param name="name">名前</param>
		/// <param name="value">値</param>
		public static void InitValue<T>(this SerializationInfo info, string name, out T value)
		{
			// Using an out parameter lets T be inferred from the target field, so no type argument
			// has to be written.
			value = (T)info.GetValue(name, typeof(T));
		}
	}
}
