using System.Windows.Forms;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Components.AutoStrings;
using Components.PluginStatus;

namespace WPFComponents.Plugins.Install
{
    /// <summary>
    /// Shows the details and signature state of one installed plug-in.
    /// </summary>
    public class PluginStatusForm : AutoStringsForm
    {
        private readonly PluginStatusControl _pluginStatus;

        public PluginStatusForm()
        {
            _pluginStatus = new PluginStatusControl
                            {
                                Dock = DockStyle.Top,
                                AutoSize = true,
                                BackColor = System.Drawing.Color.White,
                                BorderStyle = BorderStyle.FixedSingle
                            };
            var okButton = new Button
                           {
                               Text = ResourceService.GetString("GlobalOK"),
                               DialogResult = DialogResult.OK,
                               Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                               Location = new System.Drawing.Point(300, 132),
                               Size = new System.Drawing.Size(75, 22)
                           };
            AcceptButton = okButton;
            CancelButton = okButton;
            ClientSize = new System.Drawing.Size(381, 163);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(okButton);
            Controls.Add(_pluginStatus);
        }

        public void SetPlugin(PluginDefinition plugin)
        {
            _pluginStatus.Plugin = plugin;
            Text = plugin != null ? plugin.Name : string.Empty;
        }
    }
}
