using System;

namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// Lets a task dialog's callback act on the dialog while it is shown: press its buttons, enable
    /// or disable them, and change its texts, icons and progress bar. The Set methods change a text
    /// and lay the dialog out again; the Update methods change it in place.
    /// </summary>
    public interface ITaskDialogOperator
    {
        /// <summary>
        /// The dialog's window handle, or IntPtr.Zero when it has none.
        /// </summary>
        IntPtr Handle { get; }

        bool ClickButton(int buttonId);

        void ClickRadioButton(int buttonId);

        void ClickVerification(bool checkedState, bool setKeyboardFocusToCheckBox);

        void EnableButton(int buttonId, bool enable);

        void EnableRadioButton(int buttonId, bool enable);

        void SetButtonElevationRequiredState(int buttonId, bool elevationRequired);

        bool SetContent(string content);

        bool SetExpandedInformation(string expandedInformation);

        bool SetFooter(string footer);

        bool SetMainInstruction(string mainInstruction);

        bool SetMarqueeProgressBar(bool marquee);

        void SetProgressBarMarquee(bool startMarquee, uint speed);

        /// <summary>
        /// Returns the previous position.
        /// </summary>
        int SetProgressBarPosition(int newPosition);

        bool SetProgressBarRange(short minRange, short maxRange);

        bool SetProgressBarState(ProgressBarState newState);

        void UpdateContent(string content);

        void UpdateExpandedInformation(string expandedInformation);

        void UpdateFooter(string footer);

        void UpdateFooterIcon(TaskDialogIcon icon);

        void UpdateMainIcon(TaskDialogIcon icon);

        void UpdateMainInstruction(string mainInstruction);
    }
}
