using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Zalvetor.Logger
{
    /// <summary>
    /// Hands out named loggers and writes through a default one. Output goes wherever the log4net
    /// configuration sends it; nothing is written before log4net is configured.
    /// </summary>
    public static class LoggerService
    {
        private const string DefaultLoggerName = "Zalvetor";

        private static readonly ILogger _default = GetLogger(DefaultLoggerName);

        public static ILogger GetLogger(string name)
        {
            return new Logger(LogManager.GetLogger(typeof(LoggerService).Assembly, name));
        }

        /// <summary>
        /// Configures log4net from an XML configuration file. The file is read at once, so it may
        /// be deleted afterwards.
        /// </summary>
        public static void Configure(string configurationFile)
        {
            XmlConfigurator.Configure(LogManager.GetRepository(typeof(LoggerService).Assembly), new FileInfo(configurationFile));
        }

        public static void Write(LogLevel level, string message, params object[] args)
        {
            _default.Write(level, message, args);
        }

        public static void WriteDebug(string message, params object[] args)
        {
            _default.WriteDebug(message, args);
        }

        public static void WriteInfo(string message, params object[] args)
        {
            _default.WriteInfo(message, args);
        }

        public static void WriteWarning(string message, params object[] args)
        {
            _default.WriteWarning(message, args);
        }

        public static void WriteError(string message, params object[] args)
        {
            _default.WriteError(message, args);
        }

        public static void WriteError(Exception exception)
        {
            _default.WriteError(exception);
        }
    }
}
