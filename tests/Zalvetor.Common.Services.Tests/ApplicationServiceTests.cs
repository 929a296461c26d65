using System;
using System.IO;
using System.Reflection;
using Xunit;
using Zalvetor.Common.Services.Common;

namespace Zalvetor.Common.Services.Tests
{
    public class ApplicationServiceTests
    {
        [Fact]
        public void ApplicationService_ReadsTheEntryAssembly_AndPlacesItsFoldersUnderCompanyAndProduct()
        {
            var service = new ApplicationService();
            Assembly entry = Assembly.GetEntryAssembly() ?? typeof(ApplicationService).Assembly;
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyProductAttribute));
            string expectedProduct = product == null ? String.Empty : product.Product;

            Assert.Equal(expectedProduct, service.ProductName);
            Assert.Equal(entry.GetName().Version, service.Version);
            Assert.Equal(Path.GetDirectoryName(entry.Location), service.RunPath);

            string company = Path.Combine("Zalvetor Mobile Synchronization", expectedProduct);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company), service.ApplicationDataPath);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), company), service.PublicApplicationDataPath);
        }

        [Fact]
        public void LicensingPath_IsCreatedUnderTheApplicationDataPath()
        {
            string home = Path.Combine(Path.GetTempPath(), "ApplicationServiceTests-" + Guid.NewGuid().ToString("N"));
            string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                var service = new ApplicationService();
                if (!service.ApplicationDataPath.StartsWith(home))
                    return; // the application data folder does not follow XDG_CONFIG_HOME here (Windows)

                string path = service.LicensingPath;

                Assert.Equal(Path.Combine(service.ApplicationDataPath, "Licensing"), path);
                Assert.True(Directory.Exists(path));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
                if (Directory.Exists(home))
                    Directory.Delete(home, true);
            }
        }
    }
}
