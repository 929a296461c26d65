/*
 * Typed proxy that opens one channel from its factory at construction and shares it among all
 * holders of the reference count. A proxy built from an error leaves Channel null.
 */
using System;
using System.ServiceModel;
using Common.WCF.Interfaces;

namespace Common.WCF.Services
{
    public class ChannelProxy<T> : ChannelProxy, IChannelProxy<T>
        where T : class
    {
        internal ChannelProxy(Exception ex)
            : base(ex)
        {
        }

        internal ChannelProxy(ChannelFactory<T> factory, ChannelService service)
            : base(factory, service)
        {
            Channel = factory.CreateChannel();
        }

        public T Channel { get; internal set; }
    }
}
