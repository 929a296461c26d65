/*
 * Measures the stages of one outgoing WCF client call and writes a single debug summary for it. A
 * TracerContext rides in the message's Properties under one key: the first request hook that sees
 * a message creates it, the BeforeSendRequest inspector returns it as correlation state and adds
 * it to the channel's extensions, and the AfterReceiveReply inspector merges what the reply read
 * hooks captured and then puts that same context on the reply so the deserializer hooks reach it.
 * Each hook stamps its own time. HandleEndSequence logs once: after a one-way write, on a fault
 * reply, after reply deserialization, or on a channel fault.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Zalvetor.Logger;
using Common.WCF.Interfaces;

namespace Common.WCF.Services.Logging.Signaling
{
    /// <summary>
    /// Apart from the logger and the contract type, no per-call value is kept on the tracer itself;
    /// each call's timings live in its own TracerContext.
    /// </summary>
    internal class TimingClientTracer : IClientSignalTracer
    {
        #region Private & Internal members
        /// <summary>
        /// The same key is used on the request and on the reply message, which lets the reply
        /// inspector both find the reply-side context and replace it with the request's context.
        /// </summary>
        private const String TracerContextKeyName = "CustomTracerContext";
        /// <summary>
        /// May start as null; the ContractType setter fills it only while it is still null, so a
        /// logger given to the constructor is never replaced.
        /// </summary>
        private ILogger _logger;
        private Type _contractType;
        #endregion

        #region Internal Properties
        public Type ContractType
        {
            get { return _contractType; }
            // When no logger exists yet, assigning a contract type creates a logger named after
            // the type's full name, so the value must not be null in that case; later assignments
            // only change the stored type.
            set
            {
                _contractType = value;
                if (_logger == null)
                {
                    _logger = LoggerService.GetLogger(_contractType.FullName);
                }
            }
        }
        #endregion
        #region ctor
        public TimingClientTracer(ILogger logger)
        {
            _logger = logger;
        }
        #endregion

        private class TracerContext : IExtension<IContextChannel>
        {
            private readonly ILogger _logger;
            /// <summary>
            /// Makes HandleEndSequence log at most once, since several paths (one-way write end,
            /// fault reply, deserialization end, channel fault) can each try to end the same call.
            /// </summary>
            private bool _ended;
            /// <summary>
            /// Set only when the context is added to a channel's extensions; HandleEndSequence uses
            /// it to take the context off that channel.
            /// </summary>
            private IContextChannel _owner;
            public bool IsOneWay { get; set; }
            public bool IsReplyStreamed { get; set; }
            public bool IsRequestStreamed { get; set; }
            public String RequestAction { get; set; }
            public String ReplyAction { get; set; }
            public Double? RequestSizeInBytes { get; set; }
            public Double? ReplySizeInBytes { get; set; }
            public DateTime? OnMessageWriteBegin { get; set; }
            public DateTime? OnMessageWriteEnd { get; set; }
            public DateTime? OnFormatterDeserializeReplyBegin { get; set; }
            public DateTime? OnFormatterDeserializeReplyEnd { get; set; }
            public DateTime? OnFormatterSerializeRequestEnd { get; set; }
            public DateTime? OnFormatterSerializeRequestBegin { get; set; }
            public DateTime? OnInspectorAfterReceiveReply { get; set; }
            public bool IsFault { get; set; }
            public DateTime? OnChannelFaulted { get; set; }
            public TracerContext(ILogger logger)
            {
                _logger = logger;
            }

            /// <summary>
            /// Runs when OnInspectorBeforeSendRequest adds the context to the channel; from then on
            /// a channel fault ends the call even if no reply arrives.
            /// </summary>
            void IExtension<IContextChannel>.Attach(IContextChannel owner)
            {
                _owner = owner;
                owner.Faulted += OnChannelFaultedCallback;
            }

            private void OnChannelFaultedCallback(Object sender, EventArgs eventArgs)
            {
                // The fault time takes precedence over every reply timestamp as the end of the
                // Chain measurement.
                OnChannelFaulted = DateTime.Now;
                HandleEndSequence();
            }

            void IExtension<IContextChannel>.Detach(IContextChannel owner)
            {
                owner.Faulted -= OnChannelFaultedCallback;
            }

            public void HandleEndSequence()
            {
                if (_ended)
                {
                    return;
                }

                _ended = true;

                if (_owner != null)
                {
                    // Removing the context from the channel's extensions makes WCF call Detach,
                    // which unsubscribes the Faulted handler and stops the channel from holding
                    // the finished context.
                    _owner.Extensions.Remove(this);
                }

                TimeSpan? processingTime = null;

                // Chain runs from the start of request serialization to the first available end:
                // the channel fault time, else the end of the write for one-way calls, else the
                // deserialization end, falling back to the reply inspector time when nothing was
                // deserialized (as for fault replies). Example: serialization starts at t = 100 ms
                // and deserialization ends at t = 350 ms, giving 250 ms. Without a serialization
                // start, Chain stays null.
                if (OnFormatterSerializeRequestBegin != null)
                {
                    var channelEnds = OnChannelFaulted ??
                                      (IsOneWay
                                           ? OnMessageWriteEnd
                                           : OnFormatterDeserializeReplyEnd ?? OnInspectorAfterReceiveReply);
                    if (channelEnds != null)
                    {
                        processingTime = channelEnds.Value - OnFormatterSerializeRequestBegin.Value;
                    }
                }



                // Placeholder {0} is the pipe separator, which keeps the summary on one line.
                // Service Call spans the end of the request write to the reply inspector and shows
                // <NA> for one-way calls. Recorded At is the write start.
                String message =
                    String.Format(
                        "Service Call Analysis:{0}Recorded At: {14}{0}Error/Fault: {10}{0}Channel Faulted: {12} ({13}){0}Request Action: {1}{0}Request Size: {2}{0}Reply Action: {3}{0}Reply Size: {4}{0}OneWay: {5}{0}Serialization: {6}{0}Service Call: {7} (Started at {11}){0}Deserialization: {8}{0}Chain: {9}"
                        , " | "
                        , RequestAction ?? "<NA>"
                        , ServiceTraceHelper.SizeToString(RequestSizeInBytes, IsRequestStreamed)
                        , ReplyAction ?? "<NA>"
                        , ServiceTraceHelper.SizeToString(ReplySizeInBytes, IsReplyStreamed)
                        , IsOneWay
                        , ServiceTraceHelper.DurationToString(
                              ServiceTraceHelper.GetDuration(OnMessageWriteBegin, OnMessageWriteEnd))
                        , IsOneWay
                              ? "<NA>"
                              : ServiceTraceHelper.DurationToString(
                                    ServiceTraceHelper.GetDuration(OnMessageWriteEnd, OnInspectorAfterReceiveReply))
                        , ServiceTraceHelper.DurationToString(
                              ServiceTraceHelper.GetDuration(
                                  OnFormatterDeserializeReplyBegin, OnFormatterDeserializeReplyEnd))
                        , ServiceTraceHelper.DurationToString(processingTime)
                        , IsFault
                        , ServiceTraceHelper.DateToString(OnMessageWriteEnd)
                        , OnChannelFaulted != null
                        , ServiceTraceHelper.DateToString(OnChannelFaulted)
                        , ServiceTraceHelper.DateToString(OnMessageWriteBegin)
                        );

                // Uses the logger captured when this context was created.
                _logger.WriteDebug(message);
            }
        }

        /// <summary>
        /// Returns the context already stored on the message, or creates and stores a fresh one
        /// unless createIfNotExists is false. A null message always yields false and a null
        /// context. TryGetValue runs first because Properties.Add throws for a key that is already
        /// present.
        /// </summary>
        private static Boolean TryGetContext(ILogger logger, Message message, out TracerContext context, bool createIfNotExists = true)
        {
            if (message != null)
            {
                Object tmp;
                if (message.Properties.TryGetValue(TracerContextKeyName, out tmp))
                {
                    context = (TracerContext)tmp;

                    return true;
                }

                if (createIfNotExists)
                {
                    context = new TracerContext(logger);
                    message.Properties.Add(TracerContextKeyName, context);

                    return true;
                }
            }

            context = null;

            return false;
        }

        /// <summary>
        /// The read path needs no correlation state; the read end hook works from the message
        /// alone.
        /// </summary>
        public Object OnBufferedMessageReadBegin(ArraySegment<Byte> buffer, BufferManager bufferManager, String contentType)
        {
            return null;
        }

        /// <summary>
        /// The reply usually has no context yet, so one is created here just to carry the reply
        /// action and size until OnInspectorAfterReceiveReply copies them into the request's
        /// context.
        /// </summary>
        public void OnBufferedMessageReadEnd(ArraySegment<Byte> buffer, BufferManager bufferManager, String contentType, Message readMessage, Object correlationState)
        {
            TracerContext context;
            
            if (TryGetContext(_logger, readMessage, out context))
            {
                if (readMessage != null)
                {
                    context.ReplyAction = readMessage.Headers.Action;
                }

                if (buffer.Array != null)
                {
                    context.ReplySizeInBytes = buffer.Array.Length;
                }
            }
        }

        public Object OnBufferedMessageWriteBegin(Message message, Int32 maxMessageSize, BufferManager bufferManager, Int32 messageOffset)
        {
            TracerContext context;
            if (TryGetContext(_logger, message, out context))
            {
                // This is when the serializer stops "preparing" and starts to set all the values;
                // If we are dealing with a streamed serializer- should follow thereafter the body serialization;
                context.OnMessageWriteBegin = DateTime.Now;
            }


            return null;
        }

        /// <summary>
        /// Request size and action are taken here because the written array exists only at the end
        /// of the write.
        /// </summary>
        public void OnBufferedMessageWriteEnd(Message message, Int32 maxMessageSize, BufferManager bufferManager, Int32 messageOffset, ArraySegment<Byte> writtenArray, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(_logger, message, out context))
            {
                // This represents the duration of time for all the headers as well as the entire body to be written;
                context.OnMessageWriteEnd = DateTime.Now;
                if (writtenArray.Array != null)
                {
                    context.RequestSizeInBytes = writtenArray.Array.Length;
                }

                if (message != null)
                {
                    context.RequestAction = message.Headers.Action;
                }

                // A one-way call gets no reply, so the end of the write is the last step that can
                // be measured. This only works if the inspector has already set IsOneWay before
                // the write.
                if (context.IsOneWay)
                {
                    context.HandleEndSequence();
                }
            }
        }

        public Object OnStreamedMessageReadBegin(Stream stream, Int32 maxSizeOfHeaders, String contentType)
        {
            return null;
        }

        /// <summary>
        /// A streamed reply has no buffer, so only the action and the streamed flag are recorded
        /// and the reply size stays null.
        /// </summary>
        public void OnStreamedMessageReadEnd(Stream stream, Int32 maxSizeOfHeaders, String contentType, Message readMessage, Object correlationState)
        {
            TracerContext context;

            if (TryGetContext(_logger, readMessage, out context))
            {
                context.IsReplyStreamed = true;

                if (readMessage != null)
                {
                    context.ReplyAction = readMessage.Headers.Action;
                }
            }
        }

        public Object OnStreamedMessageWriteBegin(Message message, Stream stream)
        {
            TracerContext context;

            if (TryGetContext(_logger, message, out context))
            {
                context.OnMessageWriteBegin = DateTime.Now;
            }

            return null;
        }

        /// <summary>
        /// Same as the buffered write end, but a stream gives no byte count, so the streamed flag
        /// marks the request in place of a size.
        /// </summary>
        public void OnStreamedMessageWriteEnd(Message message, Stream stream, Object correlationState)
        {
            TracerContext context;

            if (TryGetContext(_logger, message, out context))
            {
                context.OnMessageWriteEnd = DateTime.Now;

                context.IsRequestStreamed = true;

                if (message != null)
                {
                    context.RequestAction = message.Headers.Action;
                }

                if (context.IsOneWay)
                {
                    context.HandleEndSequence();
                }
            }
        }

        /// <summary>
        /// The operation invoker hooks take no part in client timing; both do nothing.
        /// </summary>
        public Object OnOperationBeforeCall(String operationName, Object[] inputs)
        {
            return null;
        }

        public void OnOperationAfterCall(String operationName, Object[] outputs, Object returnValue, Object correlationState)
        {
        }


        // Usually called on the host's requet's thread;
        public Object OnInspectorBeforeSendRequest(Message request, IClientChannel channel)
        {
            // The context is returned as correlation state, which is how
            // OnInspectorAfterReceiveReply reaches the request's context; for a null request, null
            // is returned.
            Object result = null;

            TracerContext context;

            if (TryGetContext(_logger, request, out context))
            {
                // OneWayContext removes its data from the request as it is read. The flag must be
                // known here, before the write-end hooks decide whether to end the call.
                context.IsOneWay = OneWayContext.GetAndRemoveFromRequest(request).IsOneWay;

                result = context;

                // Adding the context to the channel runs Attach, so from now on a channel fault
                // ends and logs the call.
                channel.Extensions.Add(context);
            }

            return result;
        }

        // Usually called on the host's requet's thread;
        public void OnInspectorAfterReceiveReply(Message reply, Object correlationState)
        {
            // Any correlation state other than a TracerContext, including the null returned for a
            // null request, leaves the reply untouched.
            if (correlationState is TracerContext)
            {
                var context = (TracerContext)correlationState;
                context.OnInspectorAfterReceiveReply = DateTime.Now;

                TracerContext msgContext;

                // createIfNotExists is false so that a reply never seen by the read hooks does not
                // get a throwaway context; the copied values are the ones the read-end hooks
                // captured.
                if (TryGetContext(_logger, reply, out msgContext, false))
                {
                    context.ReplyAction = msgContext.ReplyAction;
                    context.IsReplyStreamed = msgContext.IsReplyStreamed;
                    context.ReplySizeInBytes = msgContext.ReplySizeInBytes;
                }

                // A null reply leaves the call open; it can then still end through a channel
                // fault.
                if (reply == null)
                {
                    return;
                }

                // A fault reply is not deserialized, so the call is logged now and the reply
                // inspector time becomes the Chain end.
                if (reply.IsFault)
                {
                    context.IsFault = true;

                    context.HandleEndSequence();

                    return;
                }

                // Where the read hooks already stored a reply-side context, the indexer replaces
                // it; Add would throw on the existing key.
                reply.Properties[TracerContextKeyName] = context; // Transfer the context to the deserializer;
            }
        }

        public Object OnFormatterSerializeRequestBegin(MessageVersion messageVersion, Object[] parameters)
        {
            return DateTime.Now; // Transfer the start time to the end of the serializer to avoid thread collision;
        }

        public void OnFormatterSerializeRequestEnd(MessageVersion messageVersion, Object[] parameters, Message msg, Object correlationState)
        {
            TracerContext msgContext;

            // If no earlier hook stored a context on this message, it is created here.
            if (TryGetContext(_logger, msg, out msgContext))
            {
                msgContext.OnFormatterSerializeRequestEnd = DateTime.Now;
                // correlationState must be the DateTime returned by
                // OnFormatterSerializeRequestBegin, or the cast throws; this begin time is the
                // start of Chain.
                msgContext.OnFormatterSerializeRequestBegin = (DateTime)correlationState;
            }
        }

        public Object OnFormatterDeserializeReplyBegin(Message message, Object[] parameters)
        {
            TracerContext msgContext;

            // The reply inspector has put the request's context on the reply, so this stamp lands
            // in the same record as the request timings.
            if (TryGetContext(_logger, message, out msgContext))
            {
                msgContext.OnFormatterDeserializeReplyBegin = DateTime.Now;
            }

            return null;
        }

        public void OnFormatterDeserializeReplyEnd(Message message, Object[] parameters, Object result, Object correlationState)
        {
            TracerContext msgContext;
            if (TryGetContext(_logger, message, out msgContext))
            {
                // For a two-way call with a normal reply, the end of deserialization is where the
                // call is logged.
                msgContext.OnFormatterDeserializeReplyEnd = DateTime.Now;

                msgContext.HandleEndSequence();
            }
        }
    }
}
