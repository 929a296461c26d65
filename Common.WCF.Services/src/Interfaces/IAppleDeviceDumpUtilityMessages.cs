using System.ServiceModel;

namespace Common.WCF.Interfaces
{
    /// <summary>
    /// Requests the Apple device dump utility sends to the analyzer.
    /// </summary>
    [ServiceContract]
    public interface IAppleDeviceDumpUtilityMessages
    {
        /// <summary>
        /// Opens a dump file in the analyzer.
        /// </summary>
        [OperationContract]
        void OpenDumpInAnalyzer(string ufedFile);

        /// <summary>
        /// Opens the analyzer's iOS menu.
        /// </summary>
        [OperationContract]
        void OpeniOSMenuInAnalyzer();
    }
}
