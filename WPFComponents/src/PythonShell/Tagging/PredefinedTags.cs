namespace WPFComponents.PythonShell.Tagging
{
    /// <summary>
    /// Tags the shell puts on ranges of its text, by name: a command the user entered, the
    /// prompt, and an error report. ShellTagger colours the prompt and errors; commands get no
    /// colour.
    /// </summary>
    public enum PredefinedTags
    {
        Command,
        Exception,
        ShellPrompt
    }
}
