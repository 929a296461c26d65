/*
 * Describes one custom or radio button of a task dialog by id, label and optional description.
 */
using System;

namespace LorroTix.UI.Prism.InteractionNotifications
{
    public class TaskDialogButtonInfo
    {
        private string _buttonText;

        public TaskDialogButtonInfo(int buttonId, string buttonText)
        {
            ButtonId = buttonId;
            ButtonText = buttonText;
        }

        public TaskDialogButtonInfo(int buttonID, string buttonText, string buttonDescription)
            : this(buttonID, buttonText)
        {
            ButtonDescription = buttonDescription;
        }

        public int ButtonId { get; set; }

        public string ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                // The label may not contain Environment.NewLine, because a line break is what
                // separates label from description in GetaskDialogButtonText.
                if (value != null &&
                    value.Contains(Environment.NewLine))
                {
                    throw new ArgumentException("ButtonText cannot contain a new-line mark.");
                }
                _buttonText = value;
            }
        }

        public string ButtonDescription { get; set; }

        internal string GetaskDialogButtonText()
        {
            if (string.IsNullOrEmpty(ButtonDescription))
            {
                return ButtonText;
            }

            // Example: text "Save" with description "Keep changes" gives "Save\nKeep changes"; a
            // null or empty description returns the text alone.
            return string.Format("{0}\n{1}", ButtonText, ButtonDescription);
        }
    }
}
