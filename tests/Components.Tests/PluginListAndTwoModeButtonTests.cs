using System;
using System.Linq;
using Components.PluginList;
using Components.TwoModeButton;
using Xunit;
using Zalvetor.Physical.Chains.Domain;

namespace Components.Tests
{
    public class PluginListAndTwoModeButtonTests
    {
        [Fact]
        public void PluginListShowsTheUsersPluginsByNameAndBuiltInsOnlyWhenAsked()
        {
            using (var list = new DbPluginList())
            {
                var zeta = new UserDefinedPluginDefinition { Name = "Zeta", Version = "2.0", Author = "Lab" };
                var alpha = new UserDefinedPluginDefinition { Name = "Alpha", Version = "1.0" };
                var calls = new NativePluginDefinition { Name = "Calls" };
                list.Plugins = new PluginDefinition[] { zeta, calls, alpha };

                Assert.Equal(new PluginDefinition[] { alpha, zeta }, list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Tag));
                Assert.Equal(new[] { "Zeta", "2.0", "Lab", "" }, list.Items[1].SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Select(s => s.Text));

                list.ShowBuiltins = true;
                Assert.Equal(new[] { "Alpha", "Calls", "Zeta" }, list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text));

                list.Filter = p => p.Name != "Alpha";
                list.Plugins = list.Plugins;
                Assert.Equal(new[] { "Calls", "Zeta" }, list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void TwoModeButtonShowsAndRaisesTheModeItIsIn()
        {
            using (var button = new TwoModeButtonControl { Text1 = "Start", Text2 = "Stop" })
            {
                int starts = 0, stops = 0;
                button.Click1 += (s, e) => starts++;
                button.Click2 += (s, e) => stops++;

                Assert.Equal("Start", button.Text);
                button.PerformClick();
                button.Switch(false);
                Assert.Equal("Stop", button.Text);
                button.PerformClick();
                button.PerformClick();

                Assert.Equal(1, starts);
                Assert.Equal(2, stops);
            }
        }
    }
}
