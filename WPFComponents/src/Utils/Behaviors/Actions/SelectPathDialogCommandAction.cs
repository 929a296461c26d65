/*
 * Trigger action that lets the user pick a path through a standard dialog and passes it to a bound
 * command. Invoke chooses a save, open or folder dialog from Type, and each Show method returns
 * the chosen path, or null if the user cancels. ExecuteCommand then wraps a non-empty path
 * together with CommandParameter in a CommandPathParameter and calls Execute. The file dialogs
 * come from Microsoft.Win32 and the folder picker from Windows Forms, so the aliases fix which
 * namespace each name resolves to.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using Microsoft.Win32;
using System.Windows.Forms;
using CommonDialog = Microsoft.Win32.CommonDialog;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace WPFComponents.Utils.Behaviors.Actions
{
    /// <summary>
    /// Immutable pair sent as the command argument: the bound CommandParameter plus the path the
    /// user picked.
    /// </summary>
    public class CommandPathParameter
    {

        public CommandPathParameter(object parameter, string path)
        {
            Parameter = parameter;
            Path = path;
        }

        public object Parameter { get; private set; }
        public string Path { get; private set; }
    }

    public class SelectPathDialogCommandAction : TargetedTriggerAction<UIElement>
    {
        #region Type enum
        public enum DialogType
        {
            SaveAs,
            OpenFile,
            SelectFolder
        }
        #endregion

        /// <summary>
        /// Type defaults to OpenFile when markup does not set it.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(DialogType), typeof(SelectPathDialogCommandAction), new PropertyMetadata(DialogType.OpenFile));
        public static readonly DependencyProperty DialogTitleProperty =
            DependencyProperty.Register("DialogTitle", typeof(string), typeof(SelectPathDialogCommandAction));
        public static readonly DependencyProperty FileFilterProperty =
            DependencyProperty.Register("FileFilter", typeof(string), typeof(SelectPathDialogCommandAction));
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(SelectPathDialogCommandAction));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(SelectPathDialogCommandAction));

        public DialogType Type
        {
            get { return (DialogType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public string DialogTitle
        {
            get { return (string) GetValue(DialogTitleProperty); }
            set { SetValue(DialogTitleProperty, value); }
        }

        public string FileFilter
        {
            get { return (string)GetValue(FileFilterProperty); }
            set { SetValue(FileFilterProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }


        /// <summary>
        /// The trigger's own parameter is not used; every input comes from the dependency
        /// properties.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            switch (Type)
            {
                case DialogType.SaveAs:
                    ExecuteCommand(ShowSaveAs());
                    break;
                case DialogType.OpenFile:
                    ExecuteCommand(ShowOpenFile());
                    break;
                case DialogType.SelectFolder:
                    ExecuteCommand(ShowSelectFolder());
                    break;
                default:
                    // Reached only for a DialogType value outside the three named members, such as
                    // an integer cast to the enum.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string ShowSelectFolder()
        {
            // The Windows Forms dialog is IDisposable, hence the using block. DialogTitle appears
            // as the description text above the folder tree.
            using (var dialog = new FolderBrowserDialog()
                                    {
                                        Description = DialogTitle,
                                        ShowNewFolderButton = true
                                    })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        private string ShowSaveAs()
        {
            // OverwritePrompt asks before an existing file is reused, and AddExtension lets the
            // dialog append an extension when the typed name has none.
            var dialog = new SaveFileDialog
            {
                Filter = FileFilter,
                Title = DialogTitle,
                RestoreDirectory = true,
                OverwritePrompt = true,
                CheckPathExists = true,
                AddExtension = true
            };

            var result = dialog.ShowDialog();

            // Gives the file name only when ShowDialog returned true; a false or null result both
            // give null.
            return result.GetValueOrDefault() && result.HasValue ? dialog.FileName : null;
        }

        private string ShowOpenFile()
        {
            // CheckFileExists makes the dialog refuse names that don't exist, so the command only
            // ever receives existing files.
            var dialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = FileFilter,
                Title = DialogTitle,
                Multiselect = false,
                RestoreDirectory = true
            };

            var result = dialog.ShowDialog();
            return result.GetValueOrDefault() && result.HasValue ? dialog.FileName : null;
        }

        private void ExecuteCommand(string path)
        {
            // A cancelled dialog returns null, so the command is skipped rather than called with
            // an empty path.
            if(string.IsNullOrEmpty(path))
            {
                return;
            }

            // The command receives a CommandPathParameter, not CommandParameter itself, so its
            // handler must unwrap both values.
            Command.Execute(new CommandPathParameter(CommandParameter, path));
        }
    }
}
