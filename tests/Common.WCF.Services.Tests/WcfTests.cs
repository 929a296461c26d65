using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using Common.WCF.Interfaces;
using Common.WCF.Services;
using Common.WCF.Services.Logging.Signaling;
using Xunit;
using Zalvetor.Logger;

namespace Common.WCF.Services.Tests
{
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEcho
    {
        public string Echo(string text)
        {
            return "echo:" + text;
        }
    }

    public class ChannelServiceTests
    {
        [Fact]
        public void GetChannel_ForABadAddress_HandsTheErrorBackInTheProxy()
        {
            IChannelService channels = new ChannelService();

            using (IChannelProxy<IEcho> proxy = channels.GetChannel<IEcho>("not an address"))
            {
                Assert.IsType<UriFormatException>(proxy.Error);
                Assert.Null(proxy.Channel);
            }
        }
    }

    public class SignalMessagingClientBehaviorTests : IDisposable
    {
        // The behavior as a client configuration makes it.
        private class Element : SignalMessagingClientBehaviorElement
        {
            public IEndpointBehavior Create()
            {
                return (IEndpointBehavior)CreateBehavior();
            }
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SignalMessagingTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ACallThroughTheBehavior_IsLoggedWithItsTimings()
        {
            Directory.CreateDirectory(_dir);
            string logPath = Path.Combine(_dir, "wcf.log");
            string configPath = Path.Combine(_dir, "log4net.config");
            File.WriteAllText(configPath,
                "<log4net><appender name=\"File\" type=\"log4net.Appender.FileAppender\"><file value=\"" + logPath + "\" />" +
                "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%logger %message%newline\" /></layout></appender>" +
                "<root><level value=\"DEBUG\" /><appender-ref ref=\"File\" /></root></log4net>");
            LoggerService.Configure(configPath);
            string address = "http://localhost:" + FreePort() + "/echo";

            var host = new ServiceHost(typeof(EchoService));
            host.AddServiceEndpoint(typeof(IEcho), new BasicHttpBinding(), address);
            host.Open();
            try
            {
                var factory = new ChannelFactory<IEcho>(new BasicHttpBinding(), address);
                factory.Endpoint.Behaviors.Add(new Element().Create());
                IEcho channel = factory.CreateChannel();

                Assert.Equal("echo:hi", channel.Echo("hi"));

                ((IClientChannel)channel).Close();
                factory.Close();
            }
            finally
            {
                host.Close();
            }

            string log;
            using (var stream = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                log = reader.ReadToEnd();
            // The logger is named after the contract; sizes come from the encoder (streamed
            // messages have none), durations from the formatter and the inspector.
            Assert.Contains(typeof(IEcho).FullName + " Service Call Analysis:", log);
            Assert.Contains("Error/Fault: False", log);
            Assert.Matches(new Regex(@"Request Size: (\S+KB|<NA> \[Stream\])"), log);
            Assert.Matches(new Regex(@"Serialization: [\d.E-]+sec"), log);
            Assert.Matches(new Regex(@"Deserialization: [\d.E-]+sec"), log);
            Assert.Matches(new Regex(@"Chain: [\d.E-]+sec"), log);
        }
    }
}
