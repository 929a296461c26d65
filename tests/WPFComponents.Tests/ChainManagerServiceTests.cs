using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WPFComponents.ChainComposer;
using WPFComponents.Utils.MVVM;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.Tests
{
    /// <summary>
    /// The chosen chain runs through ChainService.RunChain, which needs WPF and so does not run
    /// under Mono; the window and the running state do.
    /// </summary>
    public class ChainManagerServiceTests : IDisposable
    {
        private readonly string _catalogPath = Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            ServiceManager.Get<ChainRepositoryService>().Dispose();
            File.Delete(_catalogPath);
        }

        [Fact]
        public void TheChainManagerWindowListsTheCatalogsChainsAndTheManagerRunsUntilItCloses()
        {
            string connection = string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, _catalogPath);
            using (var catalog = new ChainRepositoryService(connection, false, true))
            {
                catalog.AddEntity(new UserDefinedChainDefinition { Name = "Beta" });
                catalog.AddEntity(new UserDefinedChainDefinition { Name = "Alpha" });
            }
            ServiceManager.Register(() => new ChainRepositoryService(connection, false, false));
            var chainManager = new ChainManagerService();

            // Once the window is open, the user reads its list and closes it without choosing.
            string[] listed = null;
            bool runningWhileOpen = false;
            var user = new Timer { Interval = 50 };
            user.Tick += (sender, e) =>
            {
                var window = Application.OpenForms.OfType<ChainManagerForm>().FirstOrDefault();
                if (window == null)
                    return;
                user.Stop();
                runningWhileOpen = chainManager.IsRunning;
                listed = window.Controls.OfType<ListBox>().Single().Items.Cast<ChainDefinition>().Select(c => c.Name).ToArray();
                ((Button)window.CancelButton).PerformClick();
            };
            user.Start();
            Assert.False(chainManager.IsRunning);
            chainManager.ShowChainManagerWindow();
            user.Dispose();

            Assert.Equal(new[] { "Alpha", "Beta" }, listed);
            Assert.True(runningWhileOpen);
            Assert.False(chainManager.IsRunning);
        }

        [Fact]
        public void RunningTheChainOfASelectedDeviceGivesThatDevicesChain()
        {
            string connection = string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, _catalogPath);
            using (var catalog = new ChainRepositoryService(connection, false, true))
            {
                var chain = new ZalvetorChainDefinition { Name = "Phone chain" };
                var method = new DecodingMethodDefinition { Name = "Phone", ExtractionType = ExtractionTypeEnum.Legacy };
                method.AddChain(chain);
                method.SelectedChain = chain;
                var device = new DeviceDefinition { Name = "Phone", UniqueId = Guid.NewGuid() };
                device.AddDecodingMethod(method);
                catalog.UpdateEntity(device);
            }
            ServiceManager.Register(() => new ChainRepositoryService(connection, false, false));
            ProgramServices.Register();
            var openDevice = new OpenDeviceViewModel { SelectedDevice = new Logic.Chains.Device { Name = "Phone" } };

            openDevice.RunChainCommand.Execute(null);

            Assert.Equal("Phone chain", openDevice.Chain.Name);
        }
    }
}
