/*
 * Logs each operation call as it enters and leaves, on either the client or the service side. The
 * constructor captures the request action and the body part names of the request and reply.
 * BeforeCall writes an entry line with parameter values, caller identity, request id and ambient
 * transaction, and returns the start time. WCF hands that time back to AfterCall as correlation
 * state, so AfterCall can log the outputs, the return value and the elapsed seconds. Identity and
 * request id come from a LogDetailsExtension on the current OperationContext, with "<NA>" when it
 * is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Transactions;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging
{
    internal class TraceParameterInspector : IParameterInspector
    {
        /// <summary>
        /// Holds only a body part name, used as the label in each "name=value" pair.
        /// </summary>
        private class ParameterMetadata
        {
            private readonly string _name;

            public ParameterMetadata(string name)
            {
                _name = name;
            }

            public string Name
            {
                get { return _name; }
            }
        }

        private readonly ILogger _logger;
        private readonly string _action;
        private readonly bool _isClientSide;

        private readonly ParameterMetadata[] _inputMetadata;
        private readonly ParameterMetadata[] _outputMetadata;
        /// <summary>
        /// Chooses between the detailed debug line built by TraceMethod and the short info line in
        /// BeforeCall and AfterCall.
        /// </summary>
        private bool ShouldWriteFullTrace => true;

        /// <summary>
        /// Keyed by _isClientSide: false gives the service wording, true the client wording.
        /// </summary>
        private readonly Dictionary<bool, string> _enterPrefixes = new Dictionary<bool, string>(2)
        {
            { false, "(Service side) Entering a service call to operation " },
            { true, "(Client side) Entering a service call to operation " },
        };

        private readonly Dictionary<bool, string> _exitPrefixes = new Dictionary<bool, string>(2)
        {
            { false, "(Service side) Exiting a service call from operation " },
            { true, "(Client side) Exiting a service call from operation " },
        };

        public TraceParameterInspector(
            ILogger logger,
            MessageDescription message,
            MessageDescription replyMessage,
            bool isClientSide)
        {
            _logger = logger;
            _action = message.Action;
            _isClientSide = isClientSide;

            // Names keep body part order, so index i labels inputs[i] in TraceMethod.
            _inputMetadata = CreateParameterMetadata(message.Body.Parts);
            // With no reply message, _outputMetadata stays null and exit lines list no output
            // parameters.
            if (replyMessage != null)
            {
                _outputMetadata = CreateParameterMetadata(replyMessage.Body.Parts);
            }
        }

        public object BeforeCall(string operationName, object[] inputs)
        {
            if (ShouldWriteFullTrace)
            {
                var message = TraceMethod(inputs, null, true, DateTime.MinValue);
                _logger.WriteDebug(message);
            }
            else
            {
                _logger.WriteInfo(
                    "{0}{1} (contextId: {2})",
                    _enterPrefixes[_isClientSide],
                    _action,
                    GetContextId());
            }

            // The returned time is the correlation state that AfterCall casts back. For example, a
            // 10:00:00.0 start and a 10:00:01.5 finish give "Duration: 1.5sec".
            return DateTime.Now;
        }

        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
        {
            if (ShouldWriteFullTrace)
            {
                // The cast relies on correlationState being the DateTime returned by BeforeCall.
                var message = TraceMethod(outputs, returnValue, false, (DateTime)correlationState);
                _logger.WriteDebug(message);
            }
            else
            {
                _logger.WriteInfo("{0}{1}", _exitPrefixes[_isClientSide], _action);
            }
        }

        private static ParameterMetadata[] CreateParameterMetadata(
            MessagePartDescriptionCollection parts)
        {
            var metadata = new ParameterMetadata[parts.Count];
            for (int i = 0; i < parts.Count; i++)
            {
                metadata[i] = new ParameterMetadata(parts[i].Name);
            }

            return metadata;
        }

        private string TraceMethod(object[] parameters, object returnValue, bool isBefore, DateTime startedAt)
        {
            // Entry lines carry no duration, so startedAt is ignored when isBefore is true.
            var duration = isBefore ? TimeSpan.Zero : DateTime.Now - startedAt;

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(isBefore ? _enterPrefixes[_isClientSide] : _exitPrefixes[_isClientSide]);
            stringBuilder.Append(_action);

            if (isBefore)
            {
                string identityName = "<NA>";
                // Identity stays "<NA>" when there is no current operation context or it has no
                // LogDetailsExtension.
                var operationContext = OperationContext.Current;
                if (operationContext != null)
                {
                    var extension = operationContext.Extensions.Find<LogDetailsExtension>();
                    if (extension != null)
                    {
                        identityName = extension.IdentityName;
                    }
                }

                stringBuilder.AppendFormat(" [Identity: {0} / ContextId: {1}]", identityName, GetContextId());

                // Transaction details
                var transaction = Transaction.Current;
                var hasTransaction = transaction != null;
                // A transaction counts as distributed only when its DistributedIdentifier is
                // non-empty. A local transaction logs "<LocalId>" instead of an id, and no
                // transaction logs "<None>" in both slots.
                var isDistributed = hasTransaction && transaction.TransactionInformation.DistributedIdentifier != Guid.Empty;
                stringBuilder.AppendFormat(
                    " [Tx: {0} / Id: {1}]",
                    hasTransaction ? (isDistributed ? "<Distributed>" : "<Local>") : "<None>",
                    hasTransaction ? (isDistributed ? transaction.TransactionInformation.DistributedIdentifier.ToString() : "<LocalId>") : "<None>");
            }
            else
            {
                // For the after call invocation, we need to get also the return value.
                // It will be always the context id of the current operation which came from the service.
                stringBuilder.AppendFormat(" [ContextId: {0}]", GetContextId());
            }

            stringBuilder.Append(" (");
            
            // The return value goes first, and the comma follows only if parameters come after it.
            // A Message return is written as "<Raw Message>" rather than its content.
            if (!isBefore && returnValue != null)
            {
                stringBuilder.Append("Return=\"");
                stringBuilder.Append(returnValue is System.ServiceModel.Channels.Message? "<Raw Message>" : returnValue);
                stringBuilder.Append('"');
                if (parameters.Length > 0)
                {
                    stringBuilder.Append(", ");
                }
            }

            var metadata = isBefore ? _inputMetadata : _outputMetadata;
            // Values are listed only when the name count matches the value count; otherwise the
            // parentheses stay empty. For example, parts a and b with inputs {5, null} give
            // (a="5", b=NULL).
            if (metadata != null && (metadata.Length == parameters.Length))
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    stringBuilder.Append(metadata[i].Name);
                    stringBuilder.Append('=');
                    if (parameters[i] == null)
                    {
                        stringBuilder.Append("NULL");
                    }
                    else if (parameters[i] is System.ServiceModel.Channels.Message)
                    {
                        stringBuilder.Append("<Raw Message>");
                    }
                    else
                    {
                        stringBuilder.Append('"');
                        stringBuilder.Append(parameters[i]);
                        stringBuilder.Append('"');
                    }

                    if (i + 1 < parameters.Length)
                    {
                        stringBuilder.Append(", ");
                    }
                }
            }

            stringBuilder.Append(")");

            if (!isBefore)
            {
                // Invariant culture keeps "." as the decimal separator whatever the thread culture
                // is, so 1.5 seconds always prints as "1.5sec".
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, " | Duration: {0}sec", duration.TotalSeconds);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the RequestId of the current LogDetailsExtension as text, or "&lt;NA&gt;" when
        /// there is no context or extension.
        /// </summary>
        private static string GetContextId()
        {
            var operationContext = OperationContext.Current;
            if (operationContext != null)
            {
                var extension = operationContext.Extensions.Find<LogDetailsExtension>();
                if (extension != null)
                {
                    return extension.RequestId.ToString();
                }
            }

            return "<NA>";
        }
    }
}
