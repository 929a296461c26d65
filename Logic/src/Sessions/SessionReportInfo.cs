/*
 * Serializable report descriptor holding a name, a path and an extension, with a parameterless
 * constructor.
 */
using System;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionReportInfo
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public string Extension { get; set; }

        public SessionReportInfo()
        { }
    }
}
