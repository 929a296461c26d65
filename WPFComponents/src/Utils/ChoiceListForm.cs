using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.Utils
{
    /// <summary>
    /// A dialog that lists items by their Name and lets the user pick one to run. Chosen stays
    /// null unless Run is pressed (or an item double-clicked) with an item chosen.
    /// </summary>
    public abstract class ChoiceListForm : Form
    {
        private readonly ListBox _items;
        private readonly Button _runButton;

        protected ChoiceListForm(string title, string prompt, IEnumerable items)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 400);

            var label = new Label { Dock = DockStyle.Top, Text = prompt, Height = 24 };
            _items = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
            _items.Items.AddRange(items.Cast<object>().ToArray());
            _items.SelectedIndexChanged += (sender, e) => _runButton.Enabled = _items.SelectedItem != null;
            _items.DoubleClick += (sender, e) => Run();

            _runButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginRun"), Enabled = false, Width = 90 };
            _runButton.Click += (sender, e) => Run();
            var cancelButton = new Button { Text = ResourceService.GetString("PresentationPluginsRunPluginCancel"), DialogResult = DialogResult.Cancel, Width = 90 };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(_runButton);

            Controls.Add(_items);
            Controls.Add(label);
            Controls.Add(buttons);
            AcceptButton = _runButton;
            CancelButton = cancelButton;
        }

        protected object Chosen { get; private set; }

        private void Run()
        {
            var item = _items.SelectedItem;
            if (item == null)
            {
                return;
            }
            Chosen = item;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
