/*
 * Reference-counted holder of a client channel factory, which ChannelService caches by endpoint
 * address and hands out to several callers. Each cache hit calls Add, and each caller's Dispose
 * lowers the count. When the count reaches zero, the proxy marks itself disposed, asks the service
 * to drop it from the cache and disposes the factory. A proxy built with only an Error carries the
 * failure from channel creation, so callers see it when they use the proxy.
 */
using System;
using System.ServiceModel;
using Common.WCF.Interfaces;

namespace Common.WCF.Services
{
    public class ChannelProxy : IDisposable
    {
        private readonly ChannelFactory _factory;
        private readonly object _countSync = new object();
        /// <summary>
        /// Starts at 1 for the caller that created the proxy; Add raises it once for each further
        /// caller that shares the proxy.
        /// </summary>
        private int _count = 1;

        private bool _isDisposed;
        private ChannelService _service;

        internal ChannelProxy(Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            Error = ex;
        }

        internal ChannelProxy(ChannelFactory factory, ChannelService service)
        {
            _factory = factory;
            if (_factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            _service = service;
            if (_service == null)
            {
                throw new ArgumentNullException("service");
            }
        }

        public Exception Error { get; internal set; }

        internal EndpointAddress Address
        {
            get { return _factory.Endpoint.Address; }
        }

        /// <summary>
        /// Refuses once the count has hit zero and the proxy is disposed, so GetChannel then builds
        /// a fresh proxy instead of reusing a dead one.
        /// </summary>
        internal bool Add()
        {
            lock (_countSync)
            {
                if (_isDisposed)
                {
                    return false;
                }

                _count++;
                return true;
            }
        }

        internal void Remove()
        {
            lock (_countSync)
            {
                _count--;
                // Clamps at zero: an extra decrement from 0 gives -1, which is reset to 0.
                _count = Math.Max(0, _count);
            }
        }

        public void Dispose()
        {
            OnDisposing(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each Dispose call decrements the count until it reaches zero; later calls return at
        /// once.
        /// </summary>
        protected virtual void OnDisposing(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Rechecks _isDisposed under the lock, since another thread may have finished
                // disposal after the unlocked check. Remove takes this same lock again, which a C#
                // lock allows on the thread that already holds it.
                lock (_countSync)
                {
                    if (_isDisposed)
                    {
                        return;
                    }

                    Remove();

                    if (_count == 0)
                    {
                        _isDisposed = true;
                        if (_service != null)
                        {
                            _service.ChannelProxyDisposed(this);
                            _service = null;
                        }

                        if (_factory != null)
                        {
                            ((IDisposable)_factory).Dispose();
                        }
                    }
                }
            }
        }
    }
}
