/*
 * Lets WCF configuration add a SignalMessagingClientBehavior to a client, building each one with a
 * TimingClientTracer that has no logger until its ContractType is set.
 */
using System;
using System.ServiceModel.Configuration;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging.Signaling
{
    public class SignalMessagingClientBehaviorElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof (SignalMessagingClientBehavior); }
        }
        protected override Object CreateBehavior()
        {
            return new SignalMessagingClientBehavior(new TimingClientTracer(null));
        }
    }
}
