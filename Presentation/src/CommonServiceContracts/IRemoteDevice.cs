/*
 * Declares a WCF service contract of chain-level device operations: initializing a chain from a
 * device string, rebooting it (optionally into a Chain.PartitionTypes partition), renumbering,
 * shutting down, resetting, toggling dump mode, and querying its description and availability.
 * Unlike IRemoteActions, it declares no callback contract.
 */
using System.ServiceModel;
using Zalvetor.Common.Remote;
using Infrastructure.Core.Configuration;

namespace CommonServiceContracts
{
    /// <summary>
    /// This interface is for all service device actions
    /// </summary>
    [ServiceContract]
    public interface IRemoteDevice
    {
            [OperationContract]
            void ChainInit(string device);

            [OperationContract]
            int ReBootChainWithPartition(Chain.PartitionTypes value);

            [OperationContract]
            int ReBootChain();

            [OperationContract]
            int ReNumChain();

            [OperationContract]
            int ShutDownChain();

            [OperationContract]
            void DumpOff();

            [OperationContract]
            void DumpOn();

            [OperationContract]
            void ResetChain();

            [OperationContract]
            string GetChainDescriptionString();

            [OperationContract]
            bool GetIsAvailable();

            [OperationContract]
            void ForceAndroidTraceOff();
        }
}
