using System;
using System.Collections.Generic;
using System.Linq;
using Services.Trace;
using Xunit;

namespace Services.Tests
{
    public class TraceTests
    {
        [Fact]
        public void TracedMessagesReachListenersAndTheStartupBuffer()
        {
            var seen = new List<string>();
            TraceEventDelegate listener = (level, message) => seen.Add(level + ": " + message);
            TraceService.TraceEvent += listener;
            try
            {
                TraceService.Trace(TraceLevel.Info, "plain");
                TraceService.Trace(TraceLevel.Error, "{0} of {1} failed", 2, 3);
                TraceService.Trace(TraceLevel.Debug, "{1}", "too few arguments");
            }
            finally
            {
                TraceService.TraceEvent -= listener;
            }
            TraceService.Trace(TraceLevel.Info, "not heard");

            Assert.Equal(3, seen.Count);
            Assert.Equal("Info: plain", seen[0]);
            Assert.Equal("Error: 2 of 3 failed", seen[1]);
            Assert.StartsWith("Warning: Failed to trace message: ", seen[2]);

            // Messages are kept until they are first collected, and no longer after that.
            List<string> buffered = TraceService.GetUntracedItems().Select(i => i.TraceLevel + ": " + i.Message).ToList();
            Assert.Equal(seen.Concat(new[] { "Info: not heard" }), buffered.Skip(buffered.Count - 4));
            TraceService.Trace(TraceLevel.Info, "later");
            Assert.Empty(TraceService.GetUntracedItems());
        }
    }
}
