using System;

namespace WPFComponents.BookMarks
{
    /// <summary>
    /// What a save button (SaveButtonExtension) does: the save dialog's file type filter, and the
    /// command run with the path the user chose.
    /// </summary>
    public class FileOperationData
    {
        public Action<string> Command { get; set; }

        public string Filter { get; set; }
    }
}
