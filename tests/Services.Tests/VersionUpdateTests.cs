using Services.Licensing;
using Xunit;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace Services.Tests
{
    public class VersionUpdateTests
    {
        [Fact]
        public void TheReaderHoldsNoLicenceAndSoIsEntitledToNoUpdates()
        {
            IVersionUpdateService updates = ReaderLicenseService.Instance;

            Assert.Equal(string.Empty, ReaderLicenseService.Instance.GetLicenseID());
            Assert.False(updates.IsLicenseValid);
        }
    }
}
