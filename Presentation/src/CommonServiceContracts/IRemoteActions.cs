using System.ServiceModel;
using Zalvetor.Common.Remote;

namespace CommonServiceContracts
{
    /// <summary>
    /// This interface is for all service actions
    /// This interfcae is per chain.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ICounters))]
    public interface IRemoteActions
    {
        /// <summary>
        /// Arguments are serialized by WCF rather than shared, so callers read results from the
        /// returned value, not the one they passed.
        /// </summary>
        [OperationContract]
        PAC_CommandParameterValues ExecuteCommandGet(PAC_CommandParameterValues pac_commandParameterValues);

        [OperationContract]
        PAC_CommandParameterValues ExecuteCommandSet(PAC_CommandParameterValues pac_commandParameterValues);
    }
}
