using System;
using System.Globalization;
using log4net;
using log4net.Core;
using log4net.Util;

namespace Zalvetor.Logger
{
    /// <summary>
    /// ILogger over a log4net logger of the same name.
    /// </summary>
    internal class Logger : ILogger
    {
        private static readonly Type DeclaringType = typeof(Logger);

        private readonly ILog _log;

        public Logger(ILog log)
        {
            _log = log;
        }

        public void Write(LogLevel level, string message, params object[] args)
        {
            Log(ToLevel(level), message, args, null);
        }

        public void WriteDebug(string message, params object[] args)
        {
            Log(Level.Debug, message, args, null);
        }

        public void WriteInfo(string message, params object[] args)
        {
            Log(Level.Info, message, args, null);
        }

        public void WriteWarning(string message, params object[] args)
        {
            Log(Level.Warn, message, args, null);
        }

        public void WriteError(string message, params object[] args)
        {
            Log(Level.Error, message, args, null);
        }

        public void WriteError(Exception exception)
        {
            Log(Level.Error, exception == null ? null : exception.Message, null, exception);
        }

        public void WriteFatal(string message, params object[] args)
        {
            Log(Level.Fatal, message, args, null);
        }

        public void WriteFatal(Exception exception)
        {
            Log(Level.Fatal, exception == null ? null : exception.Message, null, exception);
        }

        private void Log(Level level, string message, object[] args, Exception exception)
        {
            var logger = _log.Logger;
            if (!logger.IsEnabledFor(level))
                return;

            // Formatting is left to log4net, which writes a bad format string with its arguments
            // instead of throwing.
            object entry = args == null || args.Length == 0
                ? (object)message
                : new SystemStringFormat(CultureInfo.InvariantCulture, message, args);
            logger.Log(DeclaringType, level, entry, exception);
        }

        private static Level ToLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return Level.Debug;
                case LogLevel.Info:
                    return Level.Info;
                case LogLevel.Warning:
                    return Level.Warn;
                case LogLevel.Error:
                    return Level.Error;
                case LogLevel.Fatal:
                    return Level.Fatal;
                default:
                    return Level.Trace;
            }
        }
    }
}
