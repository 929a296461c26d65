using System.Collections.Generic;
using System.ServiceModel;

namespace Common.WCF.Interfaces
{
    /// <summary>
    /// Asks the link-analysis application to open files.
    /// </summary>
    [ServiceContract]
    public interface IOpenFileContract
    {
        /// <param name="files">The paths of the files.</param>
        /// <param name="source">The name of the program that sends them.</param>
        [OperationContract]
        void OpenFiles(List<string> files, string source);
    }
}
