using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Services.Application;
using Services.Configuration;
using Services.Licensing;
using Xunit;

namespace Services.Tests
{
    public class ApplicationServiceTests
    {
        public ApplicationServiceTests()
        {
            TestEnvironment.Ensure();
        }

        [Fact]
        public void TheReaderLicenceDecidesTheProductName()
        {
            Assert.False(ReaderLicenseService.Instance.IsFeatureAllowed("IsPhysical"));

            var full = new ApplicationService(false);
            Assert.Equal("UFED Logical Analyzer", full.Product);
            Assert.Equal("UFED Logical Analyzer", full.Title);
            Assert.Null(full.GetObjectFromApplicationResources("languages"));

            // The reader edition names itself after its program.
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyProductAttribute));
            Assert.Equal(product == null ? string.Empty : product.Product, new ApplicationService(true).Product);
        }

        [Fact]
        public void UserSettingsLiveInAFolderNamedAfterTheInstallationFolder()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(ApplicationService.RunPath.ToLower()));
            string md5 = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            Assert.Equal(md5, ApplicationService.ApplicationFolderMd5);

            string expected = Path.Combine(appData, "Zalvetor Mobile Synchronization", "UFED Physical Analyzer", md5);
            Assert.Equal(expected, ApplicationService.UserConfigurationPath);
            Assert.True(Directory.Exists(expected));
            Assert.Equal(Path.Combine(expected, "settings.s3db"), SettingsContext.GetPath());
            Assert.Equal(Path.Combine(appData, "Zalvetor Mobile Synchronization", "Physical Analyzer", md5), ApplicationService.OldVersionUserConfigurationPath);

            Assert.Equal(Path.Combine(appData, "Sessions"), new ApplicationService(false).SessionsPath);
            Assert.True(Directory.Exists(Path.Combine(appData, "Sessions")));
        }
    }
}
