/*
 * Static logging facade for the map library: one logger is fetched under the name "Map", and each
 * method passes its message, format arguments or exception to the matching level call on that
 * logger.
 */
namespace Common.MapLibrary.Services
{
    using Zalvetor.Logger;

    using System;

    internal static class LogService
    {
        /// <summary>
        /// Created when the class is first used and shared by all callers, so every entry from this
        /// library goes to the same "Map" logger.
        /// </summary>
        private static readonly ILogger _logger = LoggerService.GetLogger("Map");

        public static void Write(LogLevel level, string message, params object[] args)
        {
            _logger.Write(level, message, args);
        }

        public static void Debug(string message, params object[] args)
        {
            _logger.WriteDebug(message, args);
        }

        public static void Error(string message, params object[] args)
        {
            _logger.WriteError(message, args);
        }

        public static void Error(Exception ex)
        {
            _logger.WriteError(ex);
        }

        public static void Fatal(string message, params object[] args)
        {
            _logger.WriteFatal(message, args);
        }

        public static void Fatal(Exception ex)
        {
            _logger.WriteFatal(ex);
        }

        public static void Info(string message, params object[] args)
        {
            _logger.WriteInfo(message, args);
        }

        public static void Warning(string message, params object[] args)
        {
            _logger.WriteWarning(message, args);
        }
    }
}
