/*
 * Holds one source of log files to collect. The directory and application name are required and
 * checked once at construction; whitespace-only values are rejected like null. The extra file
 * paths and the optional folder pattern can be set afterwards.
 */
using System;
using System.Collections.Generic;
using Zalvetor.Common.Services.Interfaces;

namespace Zalvetor.Common.Services.Common
{
    public class CompressLocation : ICompressLocation
    {
        public CompressLocation(string directory, string applicationName)
        {
            if (String.IsNullOrWhiteSpace(directory))
                throw new ArgumentNullException("directory");
            if (String.IsNullOrWhiteSpace(applicationName))
                throw new ArgumentNullException("applicationName");
            Directory = directory;
            ApplicationName = applicationName;
            // ExtraFiles starts as an empty list rather than null, so callers can add paths
            // directly and its Count can be checked safely.
            ExtraFiles = new List<string>();
        }

        public string Directory { get; private set; }
        public string ApplicationName { get; private set; }
        public IList<string> ExtraFiles { get; private set; }
        public string FolderPattern { get; set; }
    }
}
