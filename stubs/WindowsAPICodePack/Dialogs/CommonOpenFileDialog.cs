// Stand-in, written for this project, for the Windows API Code Pack's CommonOpenFileDialog: it
// hands on to Windows Forms' FolderBrowserDialog when picking a folder and to its OpenFileDialog
// otherwise.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// Lets the user pick one existing file, or one folder when IsFolderPicker is set.
    /// </summary>
    public class CommonOpenFileDialog
    {
        private string _selectedPath;

        public string Title { get; set; }

        /// <summary>
        /// The folder the dialog opens in; empty or null leaves the choice to the system.
        /// </summary>
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// Opens a picked file read-only (the read-only box starts checked).
        /// </summary>
        public bool EnsureReadOnly { get; set; }

        /// <summary>
        /// Kept for callers; the dialogs behind this stand-in offer only file system items.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }

        /// <summary>
        /// The picked item; a folder comes as a ShellContainer. Throws when nothing was picked.
        /// </summary>
        public ShellObject FileAsShellObject
        {
            get
            {
                if (_selectedPath == null)
                {
                    throw new InvalidOperationException("No item has been selected.");
                }
                if (Directory.Exists(_selectedPath))
                {
                    return new ShellContainer(_selectedPath);
                }
                return new ShellObject(_selectedPath);
            }
        }

        public CommonFileDialogResult ShowDialog()
        {
            _selectedPath = null;

            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    dialog.Description = Title ?? string.Empty;
                    dialog.SelectedPath = InitialDirectory ?? string.Empty;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    _selectedPath = dialog.SelectedPath;
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Title = Title ?? string.Empty;
                    dialog.InitialDirectory = InitialDirectory ?? string.Empty;
                    dialog.ReadOnlyChecked = EnsureReadOnly;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    _selectedPath = dialog.FileName;
                }
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
