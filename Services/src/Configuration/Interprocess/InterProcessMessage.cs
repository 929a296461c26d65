using System;

namespace Services.Configuration.Interprocess
{
    /// <summary>
    /// Native class wrapping the MMF's writing/reading.
    /// </summary>
    [Serializable()]
    public struct InterProcessMessage
    {
        /// <summary>
        /// Marked serializable so the message can be carried between processes.
        /// </summary>
        public string Text;
    }
}
