using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Components.PropertiesView;
using Components.PropertiesView.Model;
using VisualHint.SmartPropertyGrid;
using Xunit;
using Property = Components.PropertiesView.Model.Property;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace Components.Tests
{
    public class PropertiesViewTests
    {
        private class ClickCountingProperty : Property
        {
            public ClickCountingProperty(string name, string category, string value) : base(name, category, value) { }

            public int Clicks { get; private set; }

            protected override void OnClick()
            {
                Clicks++;
            }
        }

        private class CheckableProperty : Property
        {
            public CheckableProperty(string name, PropertyCheckBoxState state) : base(name, "Device", "v")
            {
                _checkState = state;
            }

            public int Changes { get; private set; }

            protected override void OnCheckStateChange()
            {
                Changes++;
            }
        }

        private static PropertyGrid GridOf(PropertiesControl control)
        {
            return control.Controls.OfType<PropertyGrid>().Single();
        }

        /// <summary>
        /// Every shown row, depth first: "Category", ".Name=value", "..1=value".
        /// </summary>
        private static string Outline(PropertiesControl control)
        {
            var rows = new List<string>();
            var row = GridOf(control).FirstProperty;
            while (row != row.RightBound)
            {
                if (row.Property.Visible)
                {
                    var text = new string('.', row.Depth) + row.Property.DisplayName;
                    if (!(row.Property is RootCategory) && !(row.Property is SubCategory))
                        text += "=" + row.Property.Value.DisplayString;
                    rows.Add(text);
                }
                row.MoveNext();
            }
            return string.Join(" ", rows);
        }

        [Fact]
        public void Binding_ShowsValuesUnderTheirCategories_AndGroupsValuesSharingAName()
        {
            var store = new PropertyStore();
            store.Properties.Add(new Property("Model", "Device", "X1"));
            store.Properties.Add(new Property("Size", "Storage", "16"));
            store.Properties.Add(new Property("Size", "Storage", "32"));
            using (var control = new PropertiesControl())
            {
                control.Bind(store);
                Assert.Equal("Device .Model=X1 Storage .Size ..1=16 ..2=32", Outline(control));

                store.Properties.Add(new Property("Size", "Storage", "64"));
                Assert.Equal("Device .Model=X1 Storage .Size ..1=16 ..2=32 ..3=64", Outline(control));

                // Names are grouped within a category only.
                store.Properties.Add(new Property("Size", "Device", "5in"));
                Assert.Equal("Device .Model=X1 .Size=5in Storage .Size ..1=16 ..2=32 ..3=64", Outline(control));
            }
        }

        [Fact]
        public void Removing_RenumbersAGroup_UndoesAGroupOfOne_AndDropsAnEmptiedCategory()
        {
            var store = new PropertyStore();
            var first = new Property("Size", "Storage", "16");
            var second = new Property("Size", "Storage", "32");
            var third = new Property("Size", "Storage", "64");
            var model = new Property("Model", "Device", "X1");
            foreach (var p in new[] { model, first, second, third })
                store.Properties.Add(p);
            using (var control = new PropertiesControl())
            {
                control.Bind(store);

                store.Properties.Remove(first);
                Assert.Equal("Device .Model=X1 Storage .Size ..1=32 ..2=64", Outline(control));

                store.Properties.Remove(third);
                Assert.Equal("Device .Model=X1 Storage .Size=32", Outline(control));

                store.Properties.Remove(model);
                Assert.Equal("Storage .Size=32", Outline(control));
            }
        }

        [Fact]
        public void ChangingAProperty_UpdatesItsValue_MovesItToItsNewCategory_AndRenamesIt()
        {
            var store = new PropertyStore();
            var size = new Property("Size", "Storage", "16");
            store.Properties.Add(new Property("Model", "Device", "X1"));
            store.Properties.Add(size);
            using (var control = new PropertiesControl())
            {
                control.Bind(store);

                size.Value = "32";
                Assert.Equal("Device .Model=X1 Storage .Size=32", Outline(control));

                size.Category = "Device";
                Assert.Equal("Device .Model=X1 .Size=32", Outline(control));

                size.Name = "Capacity";
                Assert.Equal("Device .Model=X1 .Capacity=32", Outline(control));
            }
        }

        [Fact]
        public void FilterText_KeepsRowsWhoseNameOrValueMatches_AndTheCategoriesAboveThem()
        {
            var store = new PropertyStore();
            store.Properties.Add(new Property("Model", "Device", "X1"));
            store.Properties.Add(new Property("Vendor", "Device", "Acme"));
            store.Properties.Add(new Property("Size", "Storage", "16"));
            using (var control = new PropertiesControl())
            {
                control.Bind(store);
                var filter = GridOf(control).Toolbar.Items.OfType<ToolStripTextBox>().Single();

                filter.Text = "acme";
                Assert.Equal("Device .Vendor=Acme", Outline(control));

                // A category is kept for its own name; its values are judged one by one.
                filter.Text = "stor";
                Assert.Equal("Storage", Outline(control));

                filter.Text = "";
                Assert.Equal("Device .Model=X1 .Vendor=Acme Storage .Size=16", Outline(control));
            }
        }

        [Fact]
        public void SetSelection_SelectsTheIndexedProperty_AndRunsItsClick_IgnoringIndexesPastTheEnd()
        {
            var store = new PropertyStore();
            var model = new ClickCountingProperty("Model", "Device", "X1");
            var size = new ClickCountingProperty("Size", "Storage", "16");
            store.Properties.Add(model);
            store.Properties.Add(size);
            using (var control = new PropertiesControl())
            {
                control.Bind(store);

                control.SetSelection(new SelectionParams(1));
                Assert.Equal("Size", GridOf(control).SelectedPropertyEnumerator.Property.DisplayName);
                Assert.Equal(0, model.Clicks);
                Assert.Equal(1, size.Clicks);

                control.SetSelection(new SelectionParams(2));
                Assert.Equal("Size", GridOf(control).SelectedPropertyEnumerator.Property.DisplayName);
            }
        }
    
        [Fact]
        public void CheckBoxes_ShowEachPropertysState_AndTheUsersClickIsWrittenBack()
        {
            var store = new PropertyStore();
            var model = new CheckableProperty("Model", PropertyCheckBoxState.Checked);
            var vendor = new CheckableProperty("Vendor", PropertyCheckBoxState.Unchecked);
            foreach (var p in new[] { model, vendor })
                store.Properties.Add(p);
            using (var control = new PropertiesControl { CheckBoxes = true })
            {
                control.Bind(store);
                var rows = GridOf(control).Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().ToDictionary(i => i.Text);
                Assert.True(rows["Model"].Checked);
                Assert.False(rows["Vendor"].Checked);

                rows["Model"].Checked = false;
                rows["Vendor"].Checked = true;
                Assert.Equal(PropertyCheckBoxState.Unchecked, model.CheckState);
                Assert.Equal(PropertyCheckBoxState.Checked, vendor.CheckState);
                Assert.Equal(1, model.Changes);
                Assert.Equal(1, vendor.Changes);
            }
        }
    }
}
