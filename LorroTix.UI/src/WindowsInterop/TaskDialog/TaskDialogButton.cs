namespace LorroTix.UI.WindowsInterop.TaskDialog
{
    /// <summary>
    /// A custom or radio button of the system task dialog. A "\n" in the text starts the line that
    /// a command link shows under its title.
    /// </summary>
    public class TaskDialogButton
    {
        public TaskDialogButton(int buttonId, string buttonText)
        {
            ButtonId = buttonId;
            ButtonText = buttonText;
        }

        public int ButtonId { get; set; }

        public string ButtonText { get; set; }
    }
}
