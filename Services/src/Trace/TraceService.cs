/*
 * Sends each trace message to the logger with a "Trace: " prefix and then to any subscribed
 * TraceEvent handlers. It also buffers each message in memory until GetUntracedItems is first
 * called; that call switches buffering off and hands the buffered items over. Handlers are added
 * and removed without locks, through a compare-and-swap retry loop on the shared delegate.
 */
using System;
using System.Collections.Generic;
using Zalvetor.Logger;

namespace Services.Trace
{
    public static class TraceService
    {
        /// <summary>
        /// Holds messages traced while _saveTraceItems is true; GetUntracedItems copies and clears
        /// it.
        /// </summary>
        static readonly List<TraceServiceItem> _untracedItems = new List<TraceServiceItem>();
        static TraceEventDelegate cb;
        static bool _saveTraceItems = true;

        public static event TraceEventDelegate TraceEvent
        {
            add
            {
                // Read the current delegate, build the combined one, and store it only if no other
                // thread replaced cb in between; otherwise retry with the newer value.
                TraceEventDelegate a, b;
                do
                {
                    a = cb;
                    b = (TraceEventDelegate)Delegate.Combine(a, value);
                } while (System.Threading.Interlocked.CompareExchange(ref cb, b, a) != a);
            }
            remove
            {
                TraceEventDelegate a, b;
                do
                {
                    a = cb;
                    b = (TraceEventDelegate)Delegate.Remove(a, value);
                } while (System.Threading.Interlocked.CompareExchange(ref cb, b, a) != a);
            }
        }

        public static void Trace(TraceLevel level, string message)
        {
            LoggerService.Write((LogLevel)level, "Trace: " + message);
            if (cb != null)
                cb(level, message);

            // Buffering stops for good once GetUntracedItems has been called.
            if (_saveTraceItems)
                _untracedItems.Add(new TraceServiceItem(level, message));
        }

        public static void Trace(TraceLevel level, string message, params object[] args)
        {
            try
            {
                // A format error, such as a placeholder index past the end of args, lands in the
                // catch below.
                var formattedMessage = string.Format(message, args);
                Trace(level, formattedMessage);
            }
            catch (Exception ex)
            {
                // The warning is written through the unformatted overload, so it does not come
                // back into this catch.
                Trace(TraceLevel.Warning, "Failed to trace message: " + ex.Message);
            }
        }

        /// <summary>
        /// After the first call nothing more is buffered, so later calls return an empty list.
        /// </summary>
        public static IEnumerable<TraceServiceItem> GetUntracedItems()
        {
            //Only need to save trace items before Logger Service start
            _saveTraceItems = false;

            var untracedItems = new List<TraceServiceItem>(_untracedItems);
            _untracedItems.Clear();
            return untracedItems;
        }
    }
}
