using System;

namespace Common.WCF.Interfaces
{
    /// <summary>
    /// Hosts WCF services on this machine, one host per address.
    /// </summary>
    public interface IListenerService
    {
        bool StartListening(Type contractInstaceType, Type contract, string address, bool throwExceptionOnFail = false);

        void StopListening(string address, bool throwExceptionOnFail = false);

        bool Refresh(Type contractInstaceType, Type contract, string address, bool throwExceptionOnFail = false);
    }
}
