using System.Linq;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.ConfigurationViews;
using Xunit;

namespace WPFComponents.Tests
{
    public class DataFilesConfigurationEntryViewModelTests
    {
        [Fact]
        public void AnEntryWhoseSignaturesWereAllRemovedIsValidOnceItGetsExtensions()
        {
            var entry = new DataFilesConfigurationEntryViewModel();
            var signatures = new DataSignaturesDialogViewModel(entry.DataSignatures);
            signatures.AddCommand.Execute(null);
            signatures.Signatures.Single().IsSelected = true;
            signatures.RemoveCommand.Execute(null);
            Assert.False(entry.IsValid);

            entry.Extensions = "*.txt";

            Assert.True(entry.IsValid);
            Assert.Null(entry.Error);
        }
    }
}
