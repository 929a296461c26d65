/*
 * Holds one buffered trace message and its level, as TraceService stores them until
 * GetUntracedItems takes them; both values are set once by the constructor.
 */
using System;

namespace Services.Trace
{
    public class TraceServiceItem
    {
        //
        // Constructors & Initializers
        //

        public TraceServiceItem(TraceLevel traceLevel, String message)
        {
            TraceLevel = traceLevel;
            Message = message;
        }

        //
        // Properties
        //

        public TraceLevel TraceLevel { get; private set; }
        public String Message { get; private set; }
    }
}
