  /*
   * Holds one object and, on the first explicit Dispose, releases it with Marshal.ReleaseComObject
   * when it is a COM object; Detach instead hands the object to the caller and leaves nothing here
   * to release.
   */
  using System.Diagnostics.Contracts;

  namespace Bribevo.Automation
  {
      public class TempAutomationObject : System.IDisposable
      {
          private object obj;
          private int disposed;

          public TempAutomationObject(object obj)
          {
              this.obj = obj;
          }

          /// <summary>
          /// Returns the held object and clears the field in finally, so a later Dispose finds null
          /// and releases nothing; IsDisposed still reads false afterwards because the flag stays
          /// 0.
          /// </summary>
          public object Detach()
          {
              try
              {
                  return obj;
              }
              finally
              {
                  obj = null;
              }
          }

          public object Object => obj;

          public void Dispose()
          {
              Dispose(true);
              System.GC.SuppressFinalize(this);
          }

          protected virtual void Dispose(bool disposing)
          {
              // Exchange lets only the first call do any work, even when calls come from several
              // threads.
              if (System.Threading.Interlocked.Exchange(ref disposed, 1) == 0)
              {
                  // From the finalizer disposing is false, so the object is neither released nor
                  // cleared there.
                  if (disposing && obj != null)
                  {
                      if (System.Runtime.InteropServices.Marshal.IsComObject(obj))
                      {
                          System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                      }
                      obj = null;
                  }
              }
          }

          [Pure]
          public virtual bool IsDisposed => disposed == 1 && obj == null;

          [Pure]
          protected void VerifyNotDisposed()
          {
              if (IsDisposed)
              {
                  throw new System.ObjectDisposedException(GetType().FullName);
              }
          }

          ~TempAutomationObject() => Dispose(false);
      }
  }
