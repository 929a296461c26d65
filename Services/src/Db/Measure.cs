using System;
using System.Diagnostics;
using Zalvetor.Logger;

namespace Services.Db
{
    /// <summary>
    /// Times the block it wraps and writes the elapsed time to the debug log when disposed.
    /// </summary>
    public sealed class Measure : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public Measure(string name)
        {
            _name = name;
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            LoggerService.WriteDebug("{0}: {1} ms", _name, _stopwatch.ElapsedMilliseconds);
        }
    }
}
