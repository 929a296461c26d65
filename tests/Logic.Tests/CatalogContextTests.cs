using System;
using System.IO;
using System.Linq;
using Logic.ChainPlugins;
using Logic.Chains;
using Logic.Services.Configuration;
using Logic.Services.Configuration.Legacy;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace Logic.Tests
{
    [Collection("Program")]
    public class CatalogContextTests : IDisposable
    {
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "logic-catalog-" + Guid.NewGuid().ToString("N") + ".db");

        public CatalogContextTests()
        {
            var connectionString = string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, _dbPath);
            using (var repository = new ChainRepositoryService(connectionString, false, true))
            {
                var plugin = new NativePluginDefinition { Name = "Parser", AssemblyName = "Parser" };
                var chain = new ZalvetorChainDefinition { Name = "Phone chain" };
                chain.AddPluginToChain(plugin, "parse");
                var method = new DecodingMethodDefinition { Name = "Phone - Physical", ExtractionType = ExtractionTypeEnum.Physical };
                method.AddChain(chain);
                method.SelectedChain = chain;
                var device = new DeviceDefinition { Name = "Phone", Vendor = "Acme", Model = "One", UniqueId = Guid.NewGuid() };
                device.AddDecodingMethod(method);
                repository.UpdateEntity(device);
            }

            // The program registers the catalog the same way (045's App).
            ReopenCatalog();
        }

        private ChainRepositoryService _catalog;

        private void ReopenCatalog()
        {
            if (_catalog != null)
            {
                _catalog.Dispose();
            }
            _catalog = new ChainRepositoryService(string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, _dbPath), false, false);
            ServiceManager.Register(() => _catalog);
        }

        public void Dispose()
        {
            _catalog.Dispose();
            File.Delete(_dbPath);
        }

        [Fact]
        public void DeviceLoadsWithItsChainsAndDefaultChainFromTheCatalog()
        {
            var device = new CatalogContext().GetDeviceByName("Phone");

            Assert.Equal("Acme One", device.FullName);
            Assert.Equal(new[] { "Phone chain" }, device.Chains.Select(c => c.Name));
            Assert.Same(device.Chains[0], device.DefaultChain);
            var call = device.Chains[0].Calls.Single();
            Assert.IsType<NativePluginDef>(call.Target);
            Assert.Equal("Parser", call.Target.Name);
            Assert.Null(new CatalogContext().GetDeviceByName("Unknown"));
        }

        [Fact]
        public void ADeviceNameNotStoredHasNoChains()
        {
            Assert.Empty(new CatalogContext().GetChainsByDeviceName("Unknown"));
        }

        [Fact]
        public void ALaterDecodingMethodWithoutASelectedChainKeepsTheDefaultChain()
        {
            var device = _catalog.GetDeviceByName("Phone");
            device.AddDecodingMethod(new DecodingMethodDefinition { Name = "Phone - Logical", ExtractionType = ExtractionTypeEnum.Logical });
            _catalog.UpdateEntity(device);
            ReopenCatalog();

            Assert.Equal("Phone chain", new CatalogContext().GetDeviceByName("Phone").DefaultChain.Name);
        }

        [Fact]
        public void SavedChainIsFoundByNameAndStoredWithItsCalls()
        {
            var context = new CatalogContext();
            var parser = context.GetPlugins().Single();
            var chain = new ChainDef("Mine", new ChainCallDef(parser)) { Description = "user chain" };

            Assert.False(context.IsChainNameTaken("Mine"));
            context.SaveChain(chain);

            Assert.True(context.IsChainNameTaken("Mine"));
            var stored = ServiceManager.Get<ChainRepositoryService>().GetChainByName("Mine");
            Assert.IsType<UserDefinedChainDefinition>(stored);
            Assert.Equal(new[] { "Parser" }, stored.GetPluginsInChain().Select(p => p.Name));
            Assert.Equal(new[] { "Phone chain", "Mine" }, context.GetChains().Select(c => c.Name).OrderByDescending(n => n));
        }

        [Fact]
        public void APluginThatASavedChainBringsJoinsTheCatalogsPlugins()
        {
            var context = new CatalogContext();
            context.SaveChain(new ChainDef("Mine", new ChainCallDef(new NativePluginDef("Carver", "Carver", new Contract()))));

            Assert.Equal(new[] { "Carver", "Parser" }, context.GetPlugins().Select(p => p.Name));
        }

        [Fact]
        public void ANewCallIsAnInputCallOnlyWhenItsTargetTakesADumpName()
        {
            var dumpContract = new Contract();
            dumpContract.Input.Add(new ParamDef("Dump", typeof(string)) { IsDumpName = true });

            Assert.True(new ChainCallDef(new NativePluginDef("Reader", "Reader", dumpContract)).IsInputCall);
            Assert.False(new ChainCallDef(new NativePluginDef("Carver", "Carver", new Contract())).IsInputCall);
            Assert.False(new ChainCallDef(new ChainDef("Inner")).IsInputCall);
        }

        [Fact]
        public void ChainIsReportedAsUsedByTheDevicesAndChainsThatCallIt()
        {
            var context = new CatalogContext();
            var phoneChain = context.GetChains().Single(c => c.Name == "Phone chain");
            context.SaveChain(new ChainDef("Outer", new ChainCallDef(phoneChain)));
            // Who uses a chain is read from the stored catalog, so it is opened anew.
            ReopenCatalog();
            context = new CatalogContext();

            Assert.Equal(new[] { "Phone" }, context.DevicesUsingChain(phoneChain).Select(d => d.Name));
            Assert.Equal(new[] { "Outer" }, context.ChainsUsing(phoneChain).Select(c => c.Name));
            Assert.Null(context.DevicesUsingChain(new ChainDef("Not stored")));
        }

        [Fact]
        public void AStringConstantOfAnOldCatalogIsReadBackAsWritten()
        {
            var written = new System.Xml.Linq.XElement("const", "Tom & Jerry");

            Assert.Equal("Tom & Jerry", Converter.GetFromNode(typeof(string), written.FirstNode));
        }
    }
}
