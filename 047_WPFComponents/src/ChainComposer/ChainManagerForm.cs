using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    /// <summary>
    /// The chain manager's window: lists the chains of the chain catalog and lets the user pick the
    /// one to run. Chain stays null unless Run is pressed with a chain chosen.
    /// </summary>
    public class ChainManagerForm : Form
    {
        private readonly ListBox _chains;
        private readonly Button _runButton;

        public ChainManagerForm()
        {
            Text = ResourceService.GetString("ChainManagerChainManager");
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 400);

            var label = new Label { Dock = DockStyle.Top, Text = ResourceService.GetString("ChainManagerAllChains"), Height = 24 };
            _chains = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
            _chains.Items.AddRange(ServiceManager.Get<ChainRepositoryService>().GetChains().OrderBy(c => c.Name).Cast<object>().ToArray());
            _chains.SelectedIndexChanged += (sender, e) => _runButton.Enabled = _chains.SelectedItem != null;
            _chains.DoubleClick += (sender, e) => Run();

            _runButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginRun"), Enabled = false, Width = 90 };
            _runButton.Click += (sender, e) => Run();
            var cancelButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginCancel"), DialogResult = DialogResult.Cancel, Width = 90 };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(_runButton);

            Controls.Add(_chains);
            Controls.Add(label);
            Controls.Add(buttons);
            AcceptButton = _runButton;
            CancelButton = cancelButton;
        }

        public ChainDefinition Chain { get; private set; }

        private void Run()
        {
            var chain = _chains.SelectedItem as ChainDefinition;
            if (chain == null)
            {
                return;
            }
            Chain = chain;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
