/*
 * Declares the service-side tracing hooks on top of the shared ones in ISignalTracer. They cover
 * the error-handler steps of providing a fault and handling an exception, an inspector pair around
 * receiving a request and sending its reply, and Begin/End pairs around deserializing the request
 * and serializing the reply.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Common.WCF.Services.Logging.Signaling
{
    internal interface IServiceSignalTracer : ISignalTracer
    {
        object OnErrorProvideFault(Exception error, MessageVersion version, Message fault);

        void OnErrorHandle(Exception error);

        /// <summary>
        /// Unlike the client's send hook, this one also receives the InstanceContext of the
        /// dispatched call.
        /// </summary>
        object OnInspectorAfterRequestReceived(Message request, IClientChannel channel, InstanceContext instanceContext);

        void OnInspectorBeforeReplySent(Message reply, object correlationState);

        object OnFormatterSerializeReplyBegin(MessageVersion messageVersion, object[] parameters, object result);

        void OnFormatterSerializeReplyEnd(
            MessageVersion messageVersion,
            object[] parameters,
            object result,
            Message replyCreated,
            object correlationState);

        object OnFormatterDeserializeRequestBegin(Message message, object[] parameters);

        /// <summary>
        /// Unlike the reply-side End hooks, this one receives no produced result, only the message,
        /// the parameter array and the correlation state.
        /// </summary>
        void OnFormatterDeserializeRequestEnd(
            Message message,
            object[] parameters,
            object correlationState);
    }
}
