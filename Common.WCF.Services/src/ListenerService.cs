/*
 * Keeps one named-pipe ServiceHost per address string. StartListening opens a host, StopListening
 * closes it, and Refresh does both in turn. A failure yields a false result or is swallowed,
 * unless throwExceptionOnFail is set.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using Zalvetor.Logger;
using Common.WCF.Interfaces;

namespace Common.WCF.Services
{
    public class ListenerService : IListenerService
    {
        private readonly ConcurrentDictionary<string, ServiceHost> _hosts = new ConcurrentDictionary<string, ServiceHost>();

        public bool StartListening(Type contractInstaceType, Type contract, string address, bool throwExceptionOnFail = false)
        {
            try
            {
                ServiceHost host = null;
                // An address that is already listening counts as success, even if it was opened
                // with another contract or implementation type.
                if (_hosts.TryGetValue(address, out host))
                {
                    return true;
                }

                host = new ServiceHost(contractInstaceType);
                host.AddServiceEndpoint(contract, new NetNamedPipeBinding(), address);
                host.Open();

                // The host is stored only after Open succeeds, so a host that failed to open is
                // never tracked.
                _hosts.TryAdd(address, host);

                return true;
            }
            catch (Exception)
            {
                LoggerService.WriteWarning("Failed to open listener: {0}", contract.Name);

                if (throwExceptionOnFail)
                {
                    throw;
                }
            }

            return false;
        }

        public void StopListening(string address, bool throwExceptionOnFail = false)
        {
            try
            {
                ServiceHost host = null;

                // Because the host is removed before Close, the address is forgotten even if Close
                // throws.
                if (_hosts.TryRemove(address, out host))
                {
                    host.Close();
                }
            }
            catch (Exception)
            {
                if (throwExceptionOnFail)
                {
                    throw;
                }
            }
        }

        public bool Refresh(Type contractInstaceType, Type contract, string address, bool throwExceptionOnFail = false)
        {
            // Close errors are always swallowed here; the flag applies only to reopening.
            StopListening(address);
            return StartListening(contractInstaceType, contract, address, throwExceptionOnFail);
        }
    }
}
