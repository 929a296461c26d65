using System;
using System.Collections.Generic;
using System.ServiceModel;
using Common.WCF.Interfaces;

namespace Common.WCF.Services
{
    /// <summary>
    /// Caches one proxy per endpoint address so callers to the same address share a single factory.
    /// </summary>
    public class ChannelService : IChannelService
    {
        private readonly Dictionary<EndpointAddress, ChannelProxy> _factories =
            new Dictionary<EndpointAddress, ChannelProxy>();

        public ChannelService()  
        {
        }

        public IChannelProxy<T> GetChannel<T>(string address)
            where T : class
        {
            ChannelProxy<T> proxy = null;
            Exception error = null;

            try
            {
                // The lookup, reuse and insert happen under one lock so two callers never create
                // separate proxies for one address.
                lock (_factories)
                {
                    // An invalid address throws here and ends up inside an error proxy through the
                    // catch below.
                    var realAddress = new EndpointAddress(address);

                    ChannelProxy channelFactory;
                    if (_factories.TryGetValue(realAddress, out channelFactory))
                    {
                        // The cached entry may have been created for another contract; the cast
                        // fails in that case.
                        proxy = channelFactory as ChannelProxy<T>;
                        if (proxy != null)
                        {
                            // found an existing proxy - attempt to add 1 to the refcount.
                            // - if this returns false it means that the goofy refcounting logic has messed things up
                            // and we should just fall back to creating a new one.
                            if (channelFactory.Add() == false)
                            {
                                proxy = null;
                            }
                        }
                        else
                        {
                            error = new ArgumentException("Address is already in use by a different contract");
                        }
                    }

                    if (error == null)
                    {
                        if (proxy == null)
                        {
                            proxy = new ChannelProxy<T>(new ChannelFactory<T>(new NetNamedPipeBinding(), new EndpointAddress(address)), this);
                            // Overwrites an entry whose proxy refused reuse, so the new proxy
                            // replaces it in the cache.
                            _factories[proxy.Address] = proxy;
                        }
                    }
                    else
                    {
                        // The contract conflict is reported through the proxy rather than thrown,
                        // and nothing is cached.
                        return new ChannelProxy<T>(error);
                    }
                }
            }
            catch (Exception ex)
            {
                // we want to encapsulate all failure in the proxy, so we dont crash the application due to pipe errors etc...
                // since we have no way to enforce thread calls block to the connect - the exception will only be seen when the channel
                // is actually used
                proxy = new ChannelProxy<T>(ex);
            }

            return proxy;
        }

        /// <summary>
        /// Removes by address, so it relies on a disposing proxy still being the cached entry for
        /// it.
        /// </summary>
        internal void ChannelProxyDisposed(ChannelProxy channelHelper)
        {
            lock (_factories)
            {
                _factories.Remove(channelHelper.Address);
            }
        }
    }
}
