using System.Collections.Generic;

namespace Zalvetor.Common.Services.Interfaces
{
    public interface ILogCompressService
    {
        /// <summary>
        /// Zips the log files of the locations and returns the zip's full path.
        /// </summary>
        string SaveLogFiles(IEnumerable<ICompressLocation> locations, bool includeSystemInfo = false,
                            bool openLocationWhenDone = false);

        bool ExtractInfoToFile(string destinationDirectory, string outputFile = "SystemInfo.NFO");
    }
}
