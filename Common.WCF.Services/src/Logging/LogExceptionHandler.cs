/*
 * Handles exceptions from WCF's internal pipeline. It logs each one as fatal, tagged with a source
 * name, then lets the supplied function decide whether the exception counts as handled.
 */
using System;
using System.ServiceModel.Dispatcher;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging
{
    public class LogExceptionHandler : ExceptionHandler
    {
        private readonly string _source;
        private readonly ILogger _logger;
        private readonly Func<Exception, bool> _handleFunc;

        public LogExceptionHandler(string source, ILogger logger, Func<Exception, bool> handleFunc)
        {
            _source = source;
            _logger = logger;
            _handleFunc = handleFunc;
        }

        public override bool HandleException(Exception exception)
        {
            // A failure while logging is swallowed, so that _handleFunc still decides the outcome.
            try
            {
                _logger.WriteFatal("{0}: An error occurred in the WCF internal pipeline - {1}",
                    _source, exception);
            }
            catch (Exception)
            {
            }

            return _handleFunc.Invoke(exception);
        }
    }
}
