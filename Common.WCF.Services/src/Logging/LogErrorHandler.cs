/*
 * Logs unhandled service exceptions with the action, caller identity and request id taken from the
 * current request's LogDetailsExtension. Each value falls back to "<NA>" when there is no
 * operation context or no extension.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging
{
    internal class LogErrorHandler : IErrorHandler
    {
        private readonly ILogger _logger;

        public LogErrorHandler(ILogger logger)
        {
            _logger = logger;
        }

        #region IErrorHandler implementation

        /// <summary>
        /// Leaves fault as it is, so WCF builds the reply fault as it would without this handler.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
        }

        public bool HandleError(Exception error)
        {
            var requestName = "<NA>";
            var identity = "<NA>";
            var requestId = "<NA>";

            var current = OperationContext.Current;
            if (current != null)
            {
                var logDetailsExtension = current.Extensions.Find<LogDetailsExtension>();
                if (logDetailsExtension != null)
                {
                    requestName = logDetailsExtension.Action;
                    identity = logDetailsExtension.IdentityName;
                    requestId = logDetailsExtension.RequestId.ToString();
                }
            }

            _logger.WriteError("An unhandled exception has occured during the processing of action {0} (identity: {1} / contextId: {2}) - {3}", requestName, identity, requestId, error);

            // Returning false marks the error as unhandled, so WCF keeps its default handling,
            // such as aborting the session or instance context.
            return false;
        }

        #endregion
    }
}
