/*
 * Attaches parameter tracing to every operation of an endpoint's contract, on both the service and
 * the client side. As an endpoint behavior it adds itself to each operation's behavior collection,
 * which lets WCF run its operation-behavior methods for each operation. Those methods look up the
 * operation's request and reply message descriptions and add a TraceParameterInspector, flagged
 * for client or service side, to that operation's runtime. Every inspector it creates shares the
 * one logger passed to the constructor.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging
{
    internal class TraceBehavior : IEndpointBehavior, IOperationBehavior
    {
        private readonly ILogger _logger;

        public TraceBehavior(ILogger logger)
        {
            _logger = logger;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                // The Find check skips operations that already carry a TraceBehavior, for example
                // when several endpoints share one contract description, so each operation gets a
                // single inspector. Locking the collection keeps the check and the add together.
                lock (operation.Behaviors)
                {
                    if (operation.Behaviors.Find<TraceBehavior>() == null)
                    {
                        operation.Behaviors.Add(this);
                    }
                }
            }
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                // Same one-per-operation guard as the dispatch side, applied when a client runtime
                // is built.
                lock (operation.Behaviors)
                {
                    if (operation.Behaviors.Find<TraceBehavior>() == null)
                    {
                        operation.Behaviors.Add(this);
                    }
                }
            }
        }

        void IOperationBehavior.Validate(OperationDescription operationDescription)
        {
        }

        void IOperationBehavior.ApplyDispatchBehavior(
            OperationDescription operationDescription,
            DispatchOperation dispatchOperation)
        {
            // Single throws unless exactly one input message matches the dispatch action.
            // SingleOrDefault gives null for an operation with no output message, such as a
            // one-way call, and the inspector then logs no output parameter names.
            var message = operationDescription.Messages.Single(
                msg => (msg.Action == dispatchOperation.Action) &&
                       (msg.Direction == MessageDirection.Input));

            var replyMessage = operationDescription.Messages.SingleOrDefault(
                msg => (msg.Action == dispatchOperation.ReplyAction) &&
                       (msg.Direction == MessageDirection.Output));

            // false marks service side, which selects the "(Service side)" prefixes.
            dispatchOperation.ParameterInspectors.Add(
                new TraceParameterInspector(_logger, message, replyMessage, false));
        }

        void IOperationBehavior.ApplyClientBehavior(
            OperationDescription operationDescription,
            ClientOperation clientOperation)
        {
            var message = operationDescription.Messages.Single(
                msg => (msg.Action == clientOperation.Action) &&
                       (msg.Direction == MessageDirection.Input));

            var replyMessage = operationDescription.Messages.SingleOrDefault(
                msg => (msg.Action == clientOperation.ReplyAction) &&
                       (msg.Direction == MessageDirection.Output));

            // true marks client side, which selects the "(Client side)" prefixes.
            clientOperation.ParameterInspectors.Add(new TraceParameterInspector(_logger, message, replyMessage, true));
        }

        void IOperationBehavior.AddBindingParameters(
            OperationDescription operationDescription,
            BindingParameterCollection bindingParameters)
        {
        }
    }
}
