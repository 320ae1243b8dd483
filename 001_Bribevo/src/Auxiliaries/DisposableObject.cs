/*
 * Base class for the dispose pattern. Dispose and the finalizer both go through one guarded path
 * that runs cleanup at most once. Subclasses override the two hooks and call VerifyNotDisposed
 * before use.
 */
using System;
using System.Threading;

namespace Bribevo.Auxiliaries {
	 
	public abstract class DisposableObject : IDisposable {
		 
		private int disposed;
		 
		~DisposableObject() { 
			this.Dispose(false); 
		}
		 
		protected virtual void VerifyNotDisposed() {
			if (this.disposed != 0) {
				throw new ObjectDisposedException(this.GetType().FullName);
			}
		}		 
		 
		public void Dispose() {
			this.Dispose(true);			 
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing) {
			// The atomic swap lets only the first caller through, so a second Dispose or a racing
			// finalizer does nothing.
			if (Interlocked.Exchange( ref this.disposed, 1 ) == 0) {
				// Managed cleanup is skipped on the finalizer path because other managed objects
				// may already be finalized.
				if (disposing) {
					this.DisposeManagedResource();
				}
				this.DisposeUnmanagedResource();
			}
		}		
		 
		protected virtual void DisposeManagedResource() { }
		protected virtual void DisposeUnmanagedResource() { } 
	}
}
