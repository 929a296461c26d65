/*
 * Measures the stages of one incoming WCF request on the service side and writes a single debug
 * summary for it. The encoder read hooks create a TracerContext and park it in the request
 * message's properties. OnInspectorAfterRequestReceived then moves it onto
 * OperationContext.Current and the channel, and every later hook finds it through the operation
 * context alone. Each hook stamps one stage. HandleEndSequence logs once: after the reply is
 * written, when the reply-sent inspector sees a one-way request, or after reply serialization on a
 * faulted channel. A channel fault records its time but does not log by itself.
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
    /// Holds only the logger; each request's data lives in its own TracerContext.
    /// </summary>
    internal class TimingServiceTracer : IServiceSignalTracer
    {
        #region Private & Internal members
        /// <summary>
        /// Key of the message property that carries the context from the encoder read hooks to the
        /// request inspector; the property is removed once the context moves to the operation
        /// context.
        /// </summary>
        private const String TracerContextKeyName = "CustomTracerContext";
        private readonly ILogger _logger;
        #endregion


        public TimingServiceTracer(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Attached to two owners: the operation context, through which the hooks find it and the
        /// request id is looked up, and the channel, whose Faulted event it watches.
        /// </summary>
        private class TracerContext : IExtension<OperationContext>, IExtension<IContextChannel>
        {
            private readonly ILogger _logger;
            private bool _ended;
            /// <summary>
            /// Kept only while the context is attached to an operation context; HandleEndSequence
            /// reads the request id through it and falls back to &lt;NA&gt; when it is null.
            /// </summary>
            private OperationContext _owner;
            public Boolean IsOneWay { get; set; }
            public Boolean IsReplyStreamed { get; set; }
            public Boolean IsRequestStreamed { get; set; }
            public String RequestAction { get; set; }
            public String ReplyAction { get; set; }
            public Double? RequestSizeInBytes { get; set; }
            public Double? ReplySizeInBytes { get; set; }
            public DateTime? OnMessageWriteBegin { get; set; }
            public DateTime? OnMessageWriteEnd { get; set; }
            public DateTime? OnFormatterDeserializeRequestBegin { get; set; }
            public DateTime? OnFormatterDeserializeRequestEnd { get; set; }
            public DateTime? OnMessageReadEnd { get; set; }
            public DateTime? OnInspectorAfterRequestReceived { get; set; }
            public DateTime? OnOperationBeforeCall { get; set; }
            public DateTime? OnOperationAfterCall { get; set; }
            public DateTime? OnErrorProvideFault { get; set; }
            public DateTime? OnMessageReadBegin { get; set; }
            public DateTime? OnInspectorBeforeReplySent { get; set; }
            public DateTime? OnFormatterSerializeReplyEnd { get; set; }
            public Boolean IsFault { get; set; }
            public DateTime? OnChannelFaulted { get; set; }
            public Exception Error { get; set; }

            public TracerContext(ILogger logger)
            {
                _logger = logger;
            }

            void IExtension<OperationContext>.Attach(OperationContext owner)
            {
                _owner = owner;
            }

            void IExtension<OperationContext>.Detach(OperationContext owner)
            {
                _owner = null;
            }

            void IExtension<IContextChannel>.Attach(IContextChannel owner)
            {
                // Note that deep nesting is not supported (only the parent will retain the context);
                owner.Faulted += OnChannelFaultedCallback;
            }

            private void OnChannelFaultedCallback(Object sender, EventArgs eventArgs)
            {
                // Unlike on the client, a fault only stamps the time; OnFormatterSerializeReplyEnd
                // checks that stamp to decide whether to end the call there.
                OnChannelFaulted = DateTime.Now;
            }

            void IExtension<IContextChannel>.Detach(IContextChannel owner)
            {
                owner.Faulted -= OnChannelFaultedCallback;
            }

            public void HandleEndSequence()
            {
                // Ensures a single summary even when several end paths fire for the same request.
                if (_ended)
                {
                    return;
                }

                _ended = true;


                var requestId = "<NA>";
                if (_owner != null)
                {
                    // LogDetailsExtension is looked up on the operation context to tag the summary
                    // with its request id.
                    var logDetailsExtension = _owner.Extensions.Find<LogDetailsExtension>();
                    if (logDetailsExtension != null)
                    {
                        requestId = logDetailsExtension.RequestId.ToString();
                    }
                }

                // When the operation threw, there is no after-call time, and the fault-provision
                // time closes the service call instead.
                TimeSpan? serviceCallDuration = ServiceTraceHelper.GetDuration(OnOperationBeforeCall, OnOperationAfterCall ?? OnErrorProvideFault);
                    


                TimeSpan? deserializationDuration = ServiceTraceHelper.GetDuration(
                    OnFormatterDeserializeRequestBegin, OnFormatterDeserializeRequestEnd);

                // Wait time is the gap between the request inspector and the operation start,
                // minus the deserialization done in between. Example: inspector at 0 ms, operation
                // start at 30 ms and 10 ms of deserialization give 20 ms, shown as Instancing
                // control. It stays null when either deserialization stamp is missing.
                TimeSpan? waitTime = null;
                if (deserializationDuration != null)
                {
                    waitTime = ServiceTraceHelper.GetDuration(OnInspectorAfterRequestReceived, OnOperationBeforeCall);
                    if(waitTime != null)
                        waitTime = waitTime - deserializationDuration;
                }

                // Placeholder {0} is the pipe separator, which keeps the summary on one line.
                // Chain runs from the read start to the first available end: write end, else the
                // reply-sent inspector, else the end of reply serialization. Recorded At is the
                // read start and Started at is the operation start.
                var message = String.Format(
                                "Service Operation Analysis:{0}Context Id: {18}{0}Recorded At: {16}{0}Error/Fault: {12} ({17}){0}Channel Faulted: {14} ({15}){0}Request Action: {11}{0}Request Size: {8}{0}Reply Action: {10}{0}Reply Size: {9}{0}OneWay: {7}{0}Deserialization: {1}{0}Until delivered to instance control: {2}{0}Instancing control: {3}{0}Operation: {4} (Started at {13}){0}Serialization: {5}{0}Chain: {6}"
                        , " | "
                        , ServiceTraceHelper.DurationToString(deserializationDuration)

                        , ServiceTraceHelper.DurationToString(
                              ServiceTraceHelper.GetDuration(OnMessageReadEnd,
                                  OnInspectorAfterRequestReceived))

                        , ServiceTraceHelper.DurationToString(waitTime)

                        , ServiceTraceHelper.DurationToString(serviceCallDuration)

                        , ServiceTraceHelper.DurationToString(
                            ServiceTraceHelper.GetDuration(OnMessageWriteBegin,
                            OnMessageWriteEnd))

                        , ServiceTraceHelper.DurationToString(
                              ServiceTraceHelper.GetDuration(
                              OnMessageReadBegin,
                              OnMessageWriteEnd ?? OnInspectorBeforeReplySent ?? OnFormatterSerializeReplyEnd))
                        , IsOneWay
                        , ServiceTraceHelper.SizeToString(RequestSizeInBytes, IsRequestStreamed)
                        , ServiceTraceHelper.SizeToString(ReplySizeInBytes, IsReplyStreamed)
                        , RequestAction ?? "<NA>"
                        , ReplyAction ?? "<NA>"

                        , IsFault
                        , ServiceTraceHelper.DateToString(OnOperationBeforeCall)

                        , OnChannelFaulted != null
                        , ServiceTraceHelper.DateToString(OnChannelFaulted)
                        , ServiceTraceHelper.DateToString(OnMessageReadBegin)
                        , ServiceTraceHelper.ErrorToString(Error)
                        , requestId
                        );

                // You may end with an end.send to an auto-call which has not been handled yet;
                // Be aware!;
                _logger.WriteDebug(message);
            }
        }

        /// <summary>
        /// Prefers the context attached to the current operation context; the message properties
        /// are checked only when that finds none and a message is given. Every hook except
        /// OnInspectorAfterRequestReceived passes null, so those hooks find nothing until that
        /// inspector has moved the context onto the operation context.
        /// </summary>
        private static Boolean TryGetContext(Message message, out TracerContext context)
        {
            context = null;
            var operationContext = OperationContext.Current;
            if (operationContext != null)
            {
                context = operationContext.Extensions.Find<TracerContext>();
            }

            Object tmp;
            if (context == null && message != null && message.Properties.TryGetValue(TracerContextKeyName, out tmp))
            {
                context = (TracerContext)tmp;
            }

            return context != null;
        }

        public Object OnBufferedMessageReadBegin(ArraySegment<Byte> buffer, BufferManager bufferManager, String contentType)
        {
            // The read start time is returned as correlation state and comes back to the read end
            // hook.
            return DateTime.Now;
        }

        public void OnBufferedMessageReadEnd(ArraySegment<Byte> buffer, BufferManager bufferManager, String contentType, Message readMessage, Object correlationState)
        {
            // correlationState must be the DateTime from OnBufferedMessageReadBegin, or the cast
            // throws. A fresh context is made for every read.
            var context = new TracerContext(_logger)
                              {
                                  OnMessageReadBegin = (DateTime)correlationState,
                                  OnMessageReadEnd = DateTime.Now
                              };

            if (buffer.Array != null)
            {
                context.RequestSizeInBytes = buffer.Array.Length;
            }

            if (readMessage != null)
            {
                // The indexer stores or replaces the property; with a null message the new context
                // is dropped and the request goes untraced.
                readMessage.Properties[TracerContextKeyName] = context;

                context.ReplyAction = readMessage.Headers.Action;
            }
        }

        public Object OnBufferedMessageWriteBegin(Message message, Int32 maxMessageSize, BufferManager bufferManager, Int32 messageOffset)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // This is when the serializer stops "preparing" and starts to set all the values;
                // If we are dealing with a streamed serializer- should follow thereafter the body serialization;
                context.OnMessageWriteBegin = DateTime.Now;
            }


            return null;
        }


        /// <summary>
        /// On the service side, writing the reply is the last stage of a two-way request, so once a
        /// context is found the call is logged here.
        /// </summary>
        public void OnBufferedMessageWriteEnd(Message message, Int32 maxMessageSize, BufferManager bufferManager, Int32 messageOffset, ArraySegment<Byte> writtenArray, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // This represents the duration of time for all the headers as well as the entire body to be written;
                context.OnMessageWriteEnd = DateTime.Now;
                if (writtenArray.Array != null)
                {
                    context.ReplySizeInBytes = writtenArray.Array.Length;
                }

                if (message != null)
                {
                    context.RequestAction = message.Headers.Action;
                }



                context.HandleEndSequence();
            }
        }

        public Object OnStreamedMessageReadBegin(Stream stream, Int32 maxSizeOfHeaders, String contentType)
        {
            // The read start time is returned as correlation state for the streamed read end.
            return DateTime.Now;
        }

        public void OnStreamedMessageReadEnd(Stream stream, Int32 maxSizeOfHeaders, String contentType, Message readMessage, Object correlationState)
        {
            // correlationState must be the DateTime from OnStreamedMessageReadBegin. A streamed
            // request has no buffer, so no size is recorded and the streamed flag marks it.
            var context = new TracerContext(_logger)
                              {
                                  OnMessageReadBegin = (DateTime)correlationState,
                                  OnMessageReadEnd = DateTime.Now,
                                  IsRequestStreamed = true
                              };

            if (readMessage != null)
            {
                readMessage.Properties[TracerContextKeyName] = context;

                context.ReplyAction = readMessage.Headers.Action;
            }
        }

        // You will end up with the dispatch; Which will be followed by an invoke; Still before the instance control;
        // Whereas with streaming the message will be formed during this operation;
        public Object OnStreamedMessageWriteBegin(Message message, Stream stream)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                context.OnMessageWriteBegin = DateTime.Now;
                // Only the reply side is known to be streamed at this point, so only the reply is
                // marked.
                context.IsReplyStreamed = true;
            }

            return null;
        }

        public void OnStreamedMessageWriteEnd(Message message, Stream stream, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // Ends the call like the buffered write end, but a stream gives no byte count, so
                // the reply size stays unset.
                context.OnMessageWriteEnd = DateTime.Now;

                if (message != null)
                {
                    context.RequestAction = message.Headers.Action;
                }

                context.HandleEndSequence();
            }
        }

        public Object OnErrorProvideFault(Exception error, MessageVersion version, Message fault)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // Marks the fault and keeps the exception for the summary; the time stamped here
                // closes the service call when the operation never returned.
                context.IsFault = true;
                context.OnErrorProvideFault = DateTime.Now;
                context.Error = error;
            }


            return null;
        }

        /// <summary>
        /// Error handling after the fault is not timed.
        /// </summary>
        public void OnErrorHandle(Exception error)
        {

        }

        public Object OnOperationBeforeCall(String operationName, Object[] inputs)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // Start of the Operation measurement and its Started at time; it also closes the
                // wait-time gap.
                context.OnOperationBeforeCall = DateTime.Now;
            }

            return null;
        }

        public void OnOperationAfterCall(String operationName, Object[] outputs, Object returnValue, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                context.OnOperationAfterCall = DateTime.Now;
            }
        }

        public Object OnInspectorAfterRequestReceived(Message request, IClientChannel channel,
                                                      InstanceContext instanceContext)
        {
            TracerContext context;
            // The request is passed so the context can be found in its properties, because it is
            // not yet on the operation context.
            if (TryGetContext(request, out context))
            {
                // Removing the property leaves the operation context as the only lookup path.
                // OperationContext.Current is dereferenced directly, so this hook must run inside
                // an operation context.
                request.Properties.Remove(TracerContextKeyName);
                OperationContext.Current.Extensions.Add(context);

                context.OnInspectorAfterRequestReceived = DateTime.Now;

                // Adding to the channel runs the IContextChannel Attach, which subscribes to
                // Faulted.
                channel.Extensions.Add(context);
            }

            return null;
        }

        public void OnInspectorBeforeReplySent(Message reply, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                context.OnInspectorBeforeReplySent = DateTime.Now;

                // A fault reply marks the call as faulted even when OnErrorProvideFault did not
                // run.
                if (reply != null && reply.IsFault && !context.IsFault)
                {
                    context.IsFault = true;
                }

                // A one-way request writes no reply, so the call is logged here, and the
                // reply-sent time serves as the Chain end.
                if (OneWayContext.Current.IsOneWay)
                {
                    context.IsOneWay = true;
                    context.HandleEndSequence();
                }
            }
        }

        public Object OnFormatterSerializeReplyBegin(MessageVersion messageVersion, Object[] parameters, Object result)
        {
            return null; // Inner events stack on a single thread; No need for thread memory state;
        }

        public void OnFormatterSerializeReplyEnd(MessageVersion messageVersion, Object[] parameters, Object result, Message replyCreated, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // This hook ends the call only when the channel has already faulted, using the
                // serialization end as a Chain fallback; otherwise the write-end hooks do the
                // logging.
                if (context.OnChannelFaulted != null)
                {
                    context.OnFormatterSerializeReplyEnd = DateTime.Now;

                    context.HandleEndSequence();
                }
            }
        }

        public Object OnFormatterDeserializeRequestBegin(Message message, Object[] parameters)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // The deserialization stamps feed both the Deserialization line and the
                // subtraction in the wait time.
                context.OnFormatterDeserializeRequestBegin = DateTime.Now;
            }

            return null; // This is per thread anyway;
        }

        public void OnFormatterDeserializeRequestEnd(Message message, Object[] parameters, Object correlationState)
        {
            TracerContext context;
            if (TryGetContext(null, out context))
            {
                // Without this end stamp, the deserialization duration and the wait time both stay
                // null.
                context.OnFormatterDeserializeRequestEnd = DateTime.Now;
            }
        }
    }
}
