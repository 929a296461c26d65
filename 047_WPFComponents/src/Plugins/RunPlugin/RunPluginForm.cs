using System;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.Plugins.RunPlugin
{
    /// <summary>
    /// Lets the user pick one of the installed plugins to run. Cancelled stays true unless Run is
    /// pressed with a plugin chosen; Plugin is the choice.
    /// </summary>
    public class RunPluginForm : Form
    {
        private readonly ListBox _plugins;
        private readonly Button _runButton;

        public RunPluginForm()
        {
            Cancelled = true;
            Text = ResourceService.GetString("PresentationPluginsRunPluginTitle");
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 400);

            var label = new Label { Dock = DockStyle.Top, Text = ResourceService.GetString("PresentationPluginsRunPluginSelectPlugin"), Height = 24 };
            _plugins = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
            _plugins.Items.AddRange(ServiceManager.Get<ChainRepositoryService>().GetPlugins().OrderBy(p => p.Name).Cast<object>().ToArray());
            _plugins.SelectedIndexChanged += (sender, e) => _runButton.Enabled = _plugins.SelectedItem != null;
            _plugins.DoubleClick += (sender, e) => Run();

            _runButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginRun"), Enabled = false, Width = 90 };
            _runButton.Click += (sender, e) => Run();
            var cancelButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginCancel"), DialogResult = DialogResult.Cancel, Width = 90 };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(_runButton);

            Controls.Add(_plugins);
            Controls.Add(label);
            Controls.Add(buttons);
            AcceptButton = _runButton;
            CancelButton = cancelButton;
        }

        public bool Cancelled { get; private set; }

        public PluginDefinition Plugin { get; private set; }

        private void Run()
        {
            var plugin = _plugins.SelectedItem as PluginDefinition;
            if (plugin == null)
            {
                return;
            }
            Plugin = plugin;
            Cancelled = false;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
