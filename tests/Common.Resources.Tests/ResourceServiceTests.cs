using System;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Common.Resources;
using Xunit;

namespace Common.Resources.Tests
{
    public class ResourceServiceTests
    {
        static ResourceServiceTests()
        {
            ResourceService.AppendMainResource(GlobalResources.Properties.Resources.ResourceManager);
        }

        public ResourceServiceTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void GetString_FindsGlobalStringAfterAppendMainResource()
        {
            Assert.Equal("Advanced...", ResourceService.GetString("WPFComponentsImageTableImageTableViewAdvancedSearchToggleButton"));
            Assert.Equal("Filtered Items: 12\n\nNumber of Filter: 2", ResourceService.GetString("TableStatusItemCount_DF1", 12, 2));
        }

        [Fact]
        public void GetString_FindsPartStringAfterAppendResources_AndSkipsAssembliesWithoutTables()
        {
            AssemblyBuilder dynamicAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ResourceServiceTestsDynamic"), AssemblyBuilderAccess.Run);
            ResourceService.AppendResources(dynamicAssembly);
            ResourceService.AppendResources(typeof(ResourceService).Assembly);
            ResourceService.AppendResources(typeof(Measurement.Length).Assembly);

            Assert.Equal("Metric", ResourceService.GetString("MetricSystemName"));
        }

        [Fact]
        public void GetString_AnswersMissingKeyWithTheKey()
        {
            ResourceService.SetLanguage(new CultureInfo("de-DE"));
            try
            {
                Assert.Equal("DataModelsNoSuchModelPlural", ResourceService.GetString("DataModelsNoSuchModelPlural"));
                Assert.Equal("CallTypeEnumNoSuchValue", ResourceService.GetString("CallTypeEnumNoSuchValue", 1));
                Assert.Equal("Advanced...", ResourceService.GetString("WPFComponentsImageTableImageTableViewAdvancedSearchToggleButton"));
            }
            finally
            {
                ResourceService.SetLanguage(null);
            }
        }
    }
}
