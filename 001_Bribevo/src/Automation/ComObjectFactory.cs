using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Automation
{
	/// <summary>
	/// 名前からCOMオブジェクトのインスタンスを作成するファクトリ静的クラスです。
	/// </summary>
	public static class ComObjectFactory
	{
		/// <summary>
		/// オブジェクトの種類と、それに関するサーバを指定してCOMオブジェクトのインスタンスを生成します
		/// </summary>
		/// <param name="progId">オブジェクトの名前</param>
		/// <param name="comServer">オブジェクトに関連付けられたサーバの名前。nullの場合はローカルサーバ</param>
		/// <returns>オブジェクトのインスタンス</returns>
		/// <exception cref="ArgumentException">progIdがnullまたは空の場合の例外</exception>
		public static object CreateObject(string progId, string comServer = null)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(progId));

			// With no server name given, the local registration is used. The true argument makes
			// an unknown ProgID throw instead of returning null.
			Type type;
			try
			{
				type = String.IsNullOrEmpty(comServer)
					? Type.GetTypeFromProgID(progId, true)
					: Type.GetTypeFromProgID(progId, comServer, true);
			}
			catch (PlatformNotSupportedException) when (AppContext.GetData(progId) is string typeName)
			{
				// Without COM the ProgID resolves through the runtime setting of that name, whose
				// value is the assembly-qualified name of the class to create.
				type = Type.GetType(typeName, true);
			}
			var obj = Activator.CreateInstance(type);
			// A null instance is reported as an ObjectCreationException for that type.
			return Gate.NotNull(obj, () => new ObjectCreationException(type));
		}
	}
}
