using System;
using System.Threading;
using System.Windows;
using WPFComponents.Services.Address;
using Xunit;
using Zalvetor.Common.Services.Interfaces;

namespace WPFComponents.Tests
{
    public class AddressServiceTests
    {
        /// <summary>
        /// Asks for the point's address and waits for the answer and for FinishedWork.
        /// </summary>
        private static AddressResultArgs Ask(IAddressService service, Point point, Guid requestId)
        {
            AddressResultArgs answer = null;
            var finished = new ManualResetEventSlim();
            Action onFinished = () => finished.Set();
            service.FinishedWork += onFinished;
            try
            {
                service.GetAddress(point, args => answer = args, requestId);
                Assert.True(finished.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                service.FinishedWork -= onFinished;
            }
            return answer;
        }

        [Fact]
        public void TheAddressOfAMapPointIsLookedUpAtTheAddressServer()
        {
            using (var server = AddressServer.Server.Start())
            {
                var service = new AddressService(server.Url);
                var requestId = Guid.NewGuid();

                Assert.True(service.IsAvaliable);
                Assert.True(service.IsAccessable);
                // X is the longitude, Y the latitude: a few metres off the Brandenburg Gate.
                var answer = Ask(service, new Point(13.3778, 52.5162), requestId);

                Assert.Null(answer.Exception);
                Assert.Equal(requestId, answer.RequestId);
                Assert.Equal("Pariser Platz, 10117 Berlin, Germany", answer.Address);
            }
        }

        [Fact]
        public void WithoutAServerOrAnAddressTheRequestIsAnsweredWithAnError()
        {
            var unset = new AddressService((string)null);
            Assert.False(unset.IsAvaliable);
            Assert.False(unset.IsAccessable);
            var answer = Ask(unset, new Point(13.3778, 52.5162), Guid.NewGuid());
            Assert.IsType<InvalidOperationException>(answer.Exception);
            Assert.Null(answer.Address);

            using (var server = AddressServer.Server.Start())
            {
                // The middle of the Atlantic: the server knows no address there.
                answer = Ask(new AddressService(server.Url), new Point(-30.0, 30.0), Guid.NewGuid());
                Assert.IsType<System.Net.WebException>(answer.Exception);
                Assert.Null(answer.Address);
            }
        }
    }
}
