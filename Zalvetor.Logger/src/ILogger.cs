using System;

namespace Zalvetor.Logger
{
    /// <summary>
    /// A named logger. A message given without arguments is written as it is; with arguments it is
    /// a composite format string.
    /// </summary>
    public interface ILogger
    {
        void Write(LogLevel level, string message, params object[] args);

        void WriteDebug(string message, params object[] args);

        void WriteInfo(string message, params object[] args);

        void WriteWarning(string message, params object[] args);

        void WriteError(string message, params object[] args);

        void WriteError(Exception exception);

        void WriteFatal(string message, params object[] args);

        void WriteFatal(Exception exception);
    }
}
