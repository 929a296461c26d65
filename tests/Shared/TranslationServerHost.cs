using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

/// <summary>
/// Starts the stand-in translation server as an installation would have it: the registry setting
/// names a free loopback port, and the server listens there. Linked into the test projects that
/// talk to it.
/// </summary>
internal static class TranslationServerHost
{
    public static TranslationServer.Server Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(TranslationServer.Server.RegistryKey))
        {
            key.SetValue(TranslationServer.Server.PortValueName, port, RegistryValueKind.DWord);
        }
        return TranslationServer.Server.Start();
    }
}
