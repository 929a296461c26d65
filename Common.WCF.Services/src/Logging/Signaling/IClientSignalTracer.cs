/*
 * Declares the client-side tracing hooks on top of the shared ones in ISignalTracer. They are an
 * inspector pair around sending a request and receiving its reply, and Begin/End pairs around
 * serializing the request and deserializing the reply. Each Begin hook returns an object, and its
 * End counterpart takes that shape back as correlationState.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Common.WCF.Services.Logging.Signaling
{
    internal interface IClientSignalTracer : ISignalTracer
    {
        /// <summary>
        /// The only settable member; every other member is a hook method.
        /// </summary>
        Type ContractType { get; set; }

        object OnInspectorBeforeSendRequest(Message request, IClientChannel channel);
        void OnInspectorAfterReceiveReply(Message reply, object correlationState);
        object OnFormatterSerializeRequestBegin(MessageVersion messageVersion, object[] parameters);

        void OnFormatterSerializeRequestEnd(
            MessageVersion messageVersion,
            object[] parameters,
            Message msg,
            object correlationState);

        object OnFormatterDeserializeReplyBegin(Message message, object[] parameters);

        void OnFormatterDeserializeReplyEnd(
            Message message,
            object[] parameters,
            object result,
            object correlationState);
    }
}
