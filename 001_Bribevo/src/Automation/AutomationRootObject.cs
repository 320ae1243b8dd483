using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Bribevo.Automation
{
	/// <summary>
	/// オートメーションの一番上のオブジェクトを表すクラス
	/// </summary>
	public abstract class AutomationRootObject : AutomationObject
	{
		#region インスタンス
		/// <summary>
		/// 配下の部品をホストするためのコンテナ
		/// </summary>
		private readonly Container container = new Container();
		#endregion

		#region コンストラクタ
		/// <summary>
		/// プログラム ID から取得したオブジェクトからインスタンスを生成するコンストラクタ
		/// </summary>
		/// <param name="progId">プログラム ID</param>
		/// <exception cref="ArgumentNullException"><paramref name="progId"/>が<c>null</c>だった</exception>
		protected AutomationRootObject(string progId)
			: base(ComObjectFactory.CreateObject(progId, null))
		{
		}

		/// <summary>
		/// オートメーションのルートオブジェクトからインスタンスを生成するコンストラクタ
		/// </summary>
		/// <param name="rootObject">ルートオブジェクトへの参照</param>
		/// <exception cref="ArgumentNullException"><paramref name="rootObject"/>が<c>null</c>だった</exception>
		protected AutomationRootObject(object rootObject)
			: base(rootObject)
		{
			Contract.Requires<ArgumentNullException>(rootObject != null, "rootObject");
			// This replaces the instance made by the field initializer, whose container is dropped
			// without being disposed.
			this.container = new Container();
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 配下の部品をホストするためのコンテナを得る
		/// </summary>
		public IContainer Container
		{
			get { return container; }
		}

		/// <summary>
		/// コンテナを破棄する
		/// </summary>
		protected override void PreReleaseObject()
		{
			// コンテナを破棄する
			container.Dispose();
		}

		/// <summary>
		/// コンテナに破棄されたことを通知し、ルートオブジェクトを破棄する
		/// </summary>
		/// <param name="obj">ルートオブジェクトへの参照</param>
		protected override void ReleaseObject(object obj)
		{
			// The collection runs on a pool thread after a one-second delay, so ReleaseObject
			// returns without waiting for it.
			base.ReleaseObject(obj);

			// 別タスク(別スレッド)をつくって GC を強制的に呼ぶ
			Task.Factory.StartNew(() =>
			{
				// 破棄されてから COM ライブラリ側に通知されるまで待つ
				Thread.Sleep(1000);

				// COM ライブラリ側の破棄が確定するまで待つ
				GC.WaitForFullGCComplete();
				GC.Collect();

				// 念のためもう一度
				GC.WaitForFullGCComplete();
				GC.Collect();
			});
		}
		#endregion
	}
}
