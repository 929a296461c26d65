using System;
using Zalvetor.Logger;

namespace Services.Logger
{
    /// <summary>
    /// The program's log. Writes through a Zalvetor.Logger logger named after the component that
    /// SetComponentName gives, to wherever the configuration file set by SetConfigurationFile
    /// sends it.
    /// </summary>
    public static class ServiceLog
    {
        private static ILogger _logger = LoggerService.GetLogger("ServiceLog");

        /// <summary>
        /// The logger that ServiceLog writes through, for code that takes an ILogger.
        /// </summary>
        public static ILogger Instance
        {
            get { return _logger; }
        }

        /// <summary>
        /// Configures logging from a log4net XML configuration file; the file is read at once.
        /// </summary>
        public static void SetConfigurationFile(string path)
        {
            LoggerService.Configure(path);
        }

        /// <summary>
        /// Names the component whose entries follow: they are written under a logger of that name.
        /// </summary>
        public static void SetComponentName(string name)
        {
            _logger = LoggerService.GetLogger(name);
        }

        public static void Debug(string message, params object[] args)
        {
            _logger.WriteDebug(message, args);
        }

        public static void Info(string message, params object[] args)
        {
            _logger.WriteInfo(message, args);
        }

        public static void Warning(string message, params object[] args)
        {
            _logger.WriteWarning(message, args);
        }

        public static void Error(string message, params object[] args)
        {
            _logger.WriteError(message, args);
        }

        public static void Error(Exception exception)
        {
            _logger.WriteError(exception);
        }

        public static void Fatal(Exception exception)
        {
            _logger.WriteFatal(exception);
        }
    }
}
