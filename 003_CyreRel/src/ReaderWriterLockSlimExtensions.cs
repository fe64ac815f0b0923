/*
 * Lets a ReaderWriterLockSlim be held for the span of a using block. Read or Write enters the lock
 * when the token is created, and disposing the token releases it.
 */
using System;
using System.Threading;

namespace CyreRel
{
    public static class ReaderWriterLockSlimExtensions
    {
        public static IDisposable Read(this ReaderWriterLockSlim obj)
        {
            return new ReadLockToken(obj);
        }
    
        public static IDisposable Write(this ReaderWriterLockSlim obj)
        {
            return new WriteLockToken(obj);
        }
    
        sealed class ReadLockToken : IDisposable
        {
            private ReaderWriterLockSlim _sync;
            public ReadLockToken(ReaderWriterLockSlim sync)
            {
                _sync = sync;
                // Entering blocks until the lock is granted; if it throws, no token is returned,
                // so there is nothing to release.
                sync.EnterReadLock();
            }
            public void Dispose()
            {
                // Clearing _sync makes a second Dispose do nothing, so the lock is released at
                // most once per token; release must happen on the thread that entered.
                if (_sync != null)
                {
                    _sync.ExitReadLock();
                    _sync = null;
                }
            }
        }
        sealed class WriteLockToken : IDisposable
        {
            private ReaderWriterLockSlim _sync;
            public WriteLockToken(ReaderWriterLockSlim sync)
            {
                _sync = sync;
                sync.EnterWriteLock();
            }
            public void Dispose()
            {
                if (_sync != null)
                {
                    _sync.ExitWriteLock();
                    _sync = null;
                }
            }
        }
    }
}
