using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Common.WCF.Services.Logging.Signaling
{
    /// <summary>
    /// Client endpoint behavior that hands every stage of a call to an <see cref="IClientSignalTracer"/>:
    /// the message encoder (through <see cref="SignalingEncodingBindingElement"/>), the message
    /// inspector, each operation's formatter and its parameter inspector.
    /// </summary>
    public class SignalMessagingClientBehavior : IEndpointBehavior, IOperationBehavior
    {
        private readonly IClientSignalTracer _tracer;

        internal SignalMessagingClientBehavior(IClientSignalTracer tracer)
        {
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            _tracer = tracer;
        }

        #region IEndpointBehavior implementation

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        /// <summary>
        /// Runs before the channel factory is built from the endpoint's binding, so the binding is
        /// replaced here by one whose encoder reports to the tracer.
        /// </summary>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            var elements = endpoint.Binding.CreateBindingElements();
            for (int i = 0; i < elements.Count; i++)
            {
                var encoding = elements[i] as MessageEncodingBindingElement;
                if (encoding == null)
                {
                    continue;
                }

                // A binding that was wrapped already keeps its encoder.
                if (encoding is SignalingEncodingBindingElement)
                {
                    return;
                }

                elements[i] = new SignalingEncodingBindingElement(encoding, _tracer);
                var binding = endpoint.Binding;
                endpoint.Binding = new CustomBinding(elements)
                {
                    Name = binding.Name,
                    Namespace = binding.Namespace,
                    OpenTimeout = binding.OpenTimeout,
                    CloseTimeout = binding.CloseTimeout,
                    SendTimeout = binding.SendTimeout,
                    ReceiveTimeout = binding.ReceiveTimeout
                };
                return;
            }
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Only meant for client endpoints.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The formatters are set by the operations' serializer behaviors. Where those run after
        /// the endpoint behaviors (.NET), this pushes itself onto every operation, as TraceBehavior
        /// does, and wraps each formatter from there; where they ran before (Mono), the operations
        /// are hooked here.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            _tracer.ContractType = endpoint.Contract.ContractType;
            clientRuntime.MessageInspectors.Add(new MessageInspector(_tracer));

            foreach (var clientOperation in clientRuntime.Operations)
            {
                var operation = endpoint.Contract.Operations.Find(clientOperation.Name);
                Hook(clientOperation, operation != null && operation.IsOneWay);
            }

            foreach (var operation in endpoint.Contract.Operations)
            {
                lock (operation.Behaviors)
                {
                    if (operation.Behaviors.Find<SignalMessagingClientBehavior>() == null)
                    {
                        operation.Behaviors.Add(this);
                    }
                }
            }
        }

        #endregion

        #region IOperationBehavior implementation

        void IOperationBehavior.Validate(OperationDescription operationDescription)
        {
        }

        void IOperationBehavior.AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        void IOperationBehavior.ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
        }

        void IOperationBehavior.ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            Hook(clientOperation, operationDescription.IsOneWay);
        }

        #endregion

        /// <summary>
        /// Wraps the operation's formatter and adds the parameter inspector, once per operation.
        /// </summary>
        private void Hook(ClientOperation clientOperation, bool isOneWay)
        {
            if (clientOperation.Formatter == null || clientOperation.Formatter is Formatter)
            {
                return;
            }

            clientOperation.Formatter = new Formatter(clientOperation.Formatter, _tracer, isOneWay);
            clientOperation.ParameterInspectors.Add(new ParameterInspector(_tracer));
        }

        private class MessageInspector : IClientMessageInspector
        {
            private readonly IClientSignalTracer _tracer;

            public MessageInspector(IClientSignalTracer tracer)
            {
                _tracer = tracer;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                return _tracer.OnInspectorBeforeSendRequest(request, channel);
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                _tracer.OnInspectorAfterReceiveReply(reply, correlationState);
            }
        }

        /// <summary>
        /// Wraps the operation's formatter; the request it makes carries whether the operation is
        /// one way, which the tracer reads back in its inspector.
        /// </summary>
        private class Formatter : IClientMessageFormatter
        {
            private readonly IClientMessageFormatter _inner;
            private readonly IClientSignalTracer _tracer;
            private readonly bool _isOneWay;

            public Formatter(IClientMessageFormatter inner, IClientSignalTracer tracer, bool isOneWay)
            {
                _inner = inner;
                _tracer = tracer;
                _isOneWay = isOneWay;
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                var state = _tracer.OnFormatterSerializeRequestBegin(messageVersion, parameters);
                var message = _inner.SerializeRequest(messageVersion, parameters);
                OneWayContext.InsertIntoMessage(message, _isOneWay);
                _tracer.OnFormatterSerializeRequestEnd(messageVersion, parameters, message, state);
                return message;
            }

            public object DeserializeReply(Message message, object[] parameters)
            {
                var state = _tracer.OnFormatterDeserializeReplyBegin(message, parameters);
                var result = _inner.DeserializeReply(message, parameters);
                _tracer.OnFormatterDeserializeReplyEnd(message, parameters, result, state);
                return result;
            }
        }

        private class ParameterInspector : IParameterInspector
        {
            private readonly IClientSignalTracer _tracer;

            public ParameterInspector(IClientSignalTracer tracer)
            {
                _tracer = tracer;
            }

            public object BeforeCall(string operationName, object[] inputs)
            {
                return _tracer.OnOperationBeforeCall(operationName, inputs);
            }

            public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
            {
                _tracer.OnOperationAfterCall(operationName, outputs, returnValue, correlationState);
            }
        }
    }
}
