using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Services.Configuration.Interprocess;
using ThreadMessaging;
using WPFComponents.Services.ListenerService;
using Xunit;

namespace WPFComponents.Tests
{
    public class CrossProcessListenerTests
    {
        /// <summary>
        /// Sends as App.PassDataToExistingProcess does: its mailbox name and size, one message with
        /// the file path; setting Content waits while the box still holds an unread message.
        /// </summary>
        private static bool PassToExistingProcess(string file)
        {
            return Task.Run(() =>
            {
                IMailBox mailBox = new ProcessMailBox("UFEDPhysicalMailBox", 1024);
                InterProcessMessage message;
                message.Text = file;
                mailBox.Content = message;
            }).Wait(TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void TheRunningInstanceTakesEveryFileThatASecondInstanceHandsOn()
        {
            PACrossProcessListener.Initialize();

            // A path that does not exist is taken and dropped, so no window or open command is reached.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ufd");
            Assert.True(PassToExistingProcess(file));
            Assert.True(PassToExistingProcess(file));

            string box = Path.Combine(Path.GetTempPath(), "UFEDPhysicalMailBox.mailbox");
            for (int i = 0; i < 200 && File.Exists(box); i++)
                Thread.Sleep(50);
            Assert.False(File.Exists(box));
        }
    }
}
