using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Threading;
using System.ComponentModel;

namespace Bribevo.Automation
{
	/// <summary>
	/// オートメーションオブジェクトの基になるクラス
	/// </summary>
	/// <remarks>
	/// Dispose メソッドは Dispose pattern に従う。このクラスを継承して拡張したクラスでもそれに従った実装をした方がいい
	/// </remarks>
	public abstract class AutomationObject : IComponent
	{
		#region フィールド
		/// <summary>
		/// ラップするオートメーションオブジェクト
		/// </summary>
		private object automationObject;

		/// <summary>
		/// 破棄された時に通知するイベント
		/// </summary>
		private EventHandler disposedHandler;

		/// <summary>
		/// 破棄されたか
		/// </summary>
		private int disposed;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="automationObject">ラップするオートメーションオブジェクト</param>
		protected AutomationObject(object automationObject)
		{
			this.automationObject = automationObject;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// オートメーションオブジェクトを返す
		/// </summary>
		protected dynamic Object
		{
			get { return automationObject; }
		}
		#endregion

		#region 仮想メソッド、メソッド
		/// <summary>
		/// オートメーションオブジェクト破棄前に呼び出すメソッド
		/// </summary>
		protected virtual void PreReleaseObject()
		{
		}

		/// <summary>
		/// オートメーションオブジェクトを破棄する際に呼び出すメソッド
		/// </summary>
		/// <param name="obj">オートメーションオブジェクト</param>
		protected virtual void ReleaseObject(object obj)
		{
			if (System.Runtime.InteropServices.Marshal.IsComObject(obj))
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
			}
		}
		#endregion

		#region IComponent
		/// <summary>
		/// イベント
		/// </summary>
		/// <remarks>
		/// 破棄された場合に通知が行われる。
		/// イベント委譲はスレッドセーフだがディスパッチは行わない。
		/// そのため担保する場合には、SynchronizationContext.Send(Post)を使う必要がある
		/// </remarks>
		public event EventHandler Disposed
		{
			add
			{
				// Lock-free add: the combined delegate is published only if disposedHandler has not
				// changed since it was read; otherwise the loop retries with the newer value.
				for (EventHandler handler1 = disposedHandler, handler2, handler3 = null; ; handler1 = handler3)
				{
					handler2 = handler1;
					handler3 = Interlocked.CompareExchange<EventHandler>(
						ref disposedHandler,
						(EventHandler)Delegate.Combine(handler2, value),
						handler2);

					// コンテキストスイッチで最新から変わっていたら、やり直しになる
					if (handler3 == handler1)
					{
						break;
					}
				}
			}
			remove
			{
				// Same compare-and-swap retry as add, so a concurrent add or remove is never lost.
				for (EventHandler handler1 = disposedHandler, handler2, handler3 = null; ; handler1 = handler3)
				{
					handler2 = handler1;
					handler3 = Interlocked.CompareExchange<EventHandler>(
						ref disposedHandler,
						(EventHandler)Delegate.Remove(handler2, value),
						handler2);

					// コンテキストスイッチで最新から変わっていたら、やり直しになる
					if (handler3 == handler1)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// このコンポーネントのサイト
		/// </summary>
		public ISite Site { get; set; }
		#endregion

		#region IDisposable
		/// <summary>
		/// 破棄する
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// マネージ・アンマネージリソースを破棄する
		/// </summary>
		/// <param name="disposing">マネージリソースを破棄する場合は <c>true</c>、アンマネージリソースのみを破棄するならば <c>false</c></param>
		protected virtual void Dispose(bool disposing)
		{
			// The exchange lets only the first call run the body, even when Dispose and the
			// finalizer race.
			if (Interlocked.Exchange(ref disposed, 1) == 0)
			{
				// On the finalizer path nothing is released here, since Site and the COM wrapper
				// may already be finalized.
				if (disposing)
				{
					if (Site != null && Site.Container != null)
					{
						Site.Container.Remove(this);
					}

					if (automationObject != null)
					{
						// PreReleaseObject runs while the automation object is still held, so
						// subclasses can release dependants first.
						PreReleaseObject();
						ReleaseObject(automationObject);
						automationObject = null;

						if (disposedHandler != null)
						{
							// Disposed is raised only when an automation object was actually
							// released; a null object means no notification.
							disposedHandler(this, EventArgs.Empty);
						}
					}
				}
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 破棄済みだった場合には例外を送出する
		/// </summary>
		/// <exception cref="ObjectDisposedException">破棄済みだった場合</exception>
		[Pure]
		public void VerifyNotDisposed()
		{
			// Both conditions are checked because a constructor passed null also counts as
			// disposed.
			if (disposed == 1 || automationObject == null)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}
		#endregion
		#region ファイナライザ
		/// <summary>
		/// ファイナライザ
		/// </summary>
		~AutomationObject()
		{
			Dispose(false);
		}
		#endregion
	}
}
