using System;
using System.IO;
using System.Linq;
using Xunit;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace Zalvetor.Physical.Chains.Tests
{
    public class ChainRepositoryServiceTests : IDisposable
    {
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N") + ".db");

        // The catalog's own connection string, as its callers pass it.
        private string ConnectionString
        {
            get { return string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, _dbPath); }
        }

        public void Dispose()
        {
            File.Delete(_dbPath);
        }

        private void CreateCatalog()
        {
            using (var repository = new ChainRepositoryService(ConnectionString, false, true))
            {
                var plugin = new NativePluginDefinition { Name = "Parser", AssemblyName = "Parser.dll" };
                var inner = new ZalvetorChainDefinition { Name = "Inner" };
                inner.AddPluginToChain(plugin, "parse");
                var outer = new UserDefinedChainDefinition { Name = "Outer" };
                outer.AddSubChainToChain(inner);
                var method = new DecodingMethodDefinition { Name = "Logical", ExtractionType = ExtractionTypeEnum.Physical };
                method.AddChain(inner);
                var device = new DeviceDefinition { Name = "Phone", Vendor = "Acme", Model = "One", UniqueId = Guid.NewGuid() };
                device.AddDecodingMethod(method);

                Assert.True(repository.AddEntity(device) > 0);
                repository.AddEntity(outer);
            }
        }

        [Fact]
        public void CreatedCatalog_ReopensAndFindsEntriesByNameAndByWhatUsesThem()
        {
            CreateCatalog();

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                var plugin = repository.GetPluginByName("Parser");
                var inner = repository.GetChainByName("Inner");
                var device = repository.GetDeviceByName("Phone");
                var method = device.DecodingMethods.Single().DecodingMethodDefinition;

                Assert.IsType<NativePluginDefinition>(plugin);
                Assert.Equal("Parser.dll", ((NativePluginDefinition)plugin).AssemblyName);
                Assert.Equal(new[] { "Parser" }, inner.GetPluginsInChain().Select(p => p.Name));
                Assert.Equal("Acme One", device.GetDeviceFullName());
                Assert.Equal("Logical", method.Name);
                Assert.Equal(new[] { "Phone" }, repository.GetDevicesUsingDecodingMethod(method).Select(d => d.Name));
                Assert.Equal(new[] { "Inner", "Outer" }, plugin.GetHoldingChains().Select(c => c.Name));
                Assert.Equal(new[] { "Inner" }, method.Chains.Select(c => c.ChainDefinition.Name));
                Assert.Equal(2, repository.GetAllEntities<ChainDefinition>().Count());
                Assert.Null(repository.GetPluginByName("Missing"));
            }
        }

        [Fact]
        public void UpdateAndDelete_AreKeptInTheCatalog()
        {
            CreateCatalog();

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                var plugin = repository.GetPluginByName("Parser");
                plugin.Version = "2.0";
                repository.UpdateEntity(plugin);

                var device = repository.GetDeviceByName("Phone");
                device.Name = "Handset";
                repository.UpdateEntity(device);

                var lone = new ScriptPluginDefinition { Name = "Lone", ScriptPath = "lone.py" };
                repository.AddEntity(lone);
                repository.DeleteEntity(lone);
            }

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                Assert.Equal("2.0", repository.GetPluginByName("Parser").Version);
                Assert.Null(repository.GetDeviceByName("Phone"));
                Assert.Equal("Logical", repository.GetDeviceByName("Handset").DecodingMethods.Single().DecodingMethodDefinition.Name);
                Assert.Null(repository.GetPluginByName("Lone"));
                Assert.Single(repository.GetAllEntities<PluginDefinition>());
            }
        }

        [Fact]
        public void DeletingAChain_DeletesEverythingLinkedToIt()
        {
            CreateCatalog();

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                repository.DeleteEntity(repository.GetChainByName("Outer"));
            }

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                Assert.Empty(repository.GetAllEntities<ChainDefinition>());
                Assert.Null(repository.GetPluginByName("Parser"));
                Assert.Empty(repository.GetDeviceByName("Phone").DecodingMethods);
            }
        }

        [Fact]
        public void DeletingAPlugin_KeepsAFeatureAnotherPluginSupports()
        {
            using (var repository = new ChainRepositoryService(ConnectionString, false, true))
            {
                var feature = new SupportedPhoneFeatureDefinition { Name = "Contacts" };
                var gone = new ScriptPluginDefinition { Name = "Gone", ScriptPath = "gone.py" };
                var kept = new ScriptPluginDefinition { Name = "Kept", ScriptPath = "kept.py" };
                gone.AddPhoneFeature(feature, 0);
                kept.AddPhoneFeature(feature, 0);
                repository.AddEntity(gone);
                repository.AddEntity(kept);
                repository.DeletePluginDefinition(gone);
            }

            using (var repository = new ChainRepositoryService(ConnectionString, false, false))
            {
                Assert.Equal("Contacts", repository.GetPluginByName("Kept").PhoneFeatures.Single().Feature.Name);
            }
        }

        [Fact]
        public void AddingAfterAMiddleCallIsRemoved_PlacesTheNewCallLast()
        {
            var chain = new UserDefinedChainDefinition { Name = "Mine" };
            chain.AddPluginToChain(new NativePluginDefinition { Name = "A" });
            var middle = chain.AddPluginToChain(new NativePluginDefinition { Name = "B" });
            chain.AddPluginToChain(new NativePluginDefinition { Name = "C" });
            chain.RemoveChainMember(middle);
            chain.AddPluginToChain(new NativePluginDefinition { Name = "D" });

            Assert.Equal(new[] { 0, 2, 3 }, chain.Calls.Select(c => c.PlaceInChain));
        }

        [Fact]
        public void CreateDb_StartsAnEmptyCatalogOverAnExistingOne()
        {
            CreateCatalog();

            using (var repository = new ChainRepositoryService(ConnectionString, false, true))
            {
                Assert.Empty(repository.GetAllEntities<PluginDefinition>());
                Assert.Null(repository.GetDeviceByName("Phone"));
            }
        }
    }
}
