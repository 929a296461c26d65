using System.Collections.Generic;
using System.Linq;
using Services.Configuration;
using Xunit;

namespace ReportBase.Tests
{
    public class AdditionalFieldsTests
    {
        public AdditionalFieldsTests()
        {
            TestEnvironment.Ensure();
        }

        [Fact]
        public void FieldsAreSavedAndReadBackWithTheirOptions()
        {
            var fields = new AdditionalFieldsMetaData();
            fields.RestoreDefaultAdditionalFields();
            Assert.Equal(new[] { ReportConfiguration.ExaminerName, ReportConfiguration.Department, ReportConfiguration.Location },
                         fields.Select(f => f.Name));

            var unit = new AdditionalFieldItem { Name = "Unit", IsList = true };
            unit.Options.Add("North");
            unit.Options.Add("South");
            fields.Add(unit);
            fields.RemoveAt(1);
            fields.Save();

            var stored = new ReportConfiguration();
            stored.InitializeProperties(true);
            Assert.Equal(new[] { ReportConfiguration.ExaminerName, ReportConfiguration.Location, "Unit" }, stored.AddtionalFields.Select(f => f.Name));

            var again = new AdditionalFieldsMetaData();
            var readUnit = again.Single(f => f.Name == "Unit");
            Assert.True(readUnit.IsList);
            Assert.Equal(new[] { "North", "South" }, readUnit.Options);
            Assert.Equal(AdditionalFieldType.String, readUnit.FieldType);
            Assert.True(again.Single(f => f.Name == ReportConfiguration.ExaminerName).Required);
        }

        [Fact]
        public void ChangesToTheListAndToItsFieldsAreReported()
        {
            var fields = new AdditionalFieldsMetaData();
            var listChanges = 0;
            var itemChanges = new List<string>();
            fields.ListChanged += () => listChanges++;
            fields.ItemsChanged += itemChanges.Add;

            var item = new AdditionalFieldItem();
            fields.Add(item);
            Assert.Equal(1, listChanges);
            Assert.False(item.IsValid);

            item.Name = "Officer";
            item.Options.Add("A");
            Assert.True(item.IsValid);
            Assert.Equal(new[] { "Name", "IsValid", "Options" }, itemChanges);

            fields.Remove(item);
            Assert.Equal(2, listChanges);
            item.DefaultValue = "x";
            Assert.Equal(3, itemChanges.Count);

            // Clearing the list unhooks its fields too.
            fields.Add(item);
            fields.Clear();
            item.DefaultValue = "y";
            Assert.Equal(3, itemChanges.Count);
        }
    }
}
