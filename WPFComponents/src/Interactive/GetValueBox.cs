using System;
using System.Drawing;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.Interactive
{
    /// <summary>
    /// A small dialog asking for one value: the Description above an edit control that starts at
    /// DefaultValue. OK takes the control's value into Value; a value the control cannot give
    /// (GetValue throws) is shown to the user and the dialog stays open. Cancel leaves Value at
    /// DefaultValue.
    /// </summary>
    public abstract class GetValueBox<TValue, TControl> : Form where TControl : Control
    {
        private readonly Label _description;
        private readonly Button _okButton;
        private readonly Button _cancelButton;
        private TControl _editControl;
        private TValue _defaultValue;
        private bool _hasValue;
        private TValue _value;

        protected GetValueBox()
        {
            _description = new Label { AutoSize = false, Location = new Point(12, 9), Size = new Size(360, 40) };
            _okButton = new Button { Text = ResourceService.GetString("GlobalOK"), Location = new Point(216, 84), Size = new Size(75, 23) };
            _cancelButton = new Button { Text = ResourceService.GetString("GlobalCancel"), DialogResult = DialogResult.Cancel, Location = new Point(297, 84), Size = new Size(75, 23) };
            _okButton.Click += OnOkClick;

            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ClientSize = new Size(384, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_description);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
        }

        public string Description
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }

        public TValue DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// The value given with OK; DefaultValue until then.
        /// </summary>
        public TValue Value
        {
            get { return _hasValue ? _value : _defaultValue; }
        }

        /// <summary>
        /// The value the control holds; throws with a message for the user when it holds none.
        /// </summary>
        protected abstract TValue GetValue(TControl control);

        /// <summary>
        /// A new edit control, holding DefaultValue.
        /// </summary>
        protected abstract TControl GetEditControl();

        protected override void OnLoad(EventArgs e)
        {
            _editControl = GetEditControl();
            _editControl.Location = new Point(12, 52);
            _editControl.Width = 360;
            Controls.Add(_editControl);
            base.OnLoad(e);
            _editControl.Focus();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            try
            {
                _value = GetValue(_editControl);
                _hasValue = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
