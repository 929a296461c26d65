namespace WPFComponents.ExportCommands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using ICommand = System.Windows.Input.ICommand;
    using CommandManager = System.Windows.Input.CommandManager;

    using Data;
    using Data.Models;
    using ReportBase.Utils.Extractors;

    using WPFComponents.ModelPresenter;
    using WPFComponents.Workspace;

    /// <summary>
    /// Writes the given mails (the selected rows of a table) to a folder the user picks, one
    /// .eml file each: the sender, receivers, subject and date as headers, the body as text and
    /// the attachments as attached files. Rows that are not mails are left out.
    /// </summary>
    public class ExportEmailsToFilesCommand : ICommand
    {
        public ProjectState Project { get; set; }

        /// <summary>
        /// Tells that the export was started from a row's context menu rather than the toolbar.
        /// </summary>
        public bool ExportFromRightClick { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return GetMessages(parameter).Any();
        }

        public void Execute(object parameter)
        {
            var messages = GetMessages(parameter).ToList();
            if (messages.Count == 0)
            {
                return;
            }

            using (var dialog = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainWindowWin32) != DialogResult.OK)
                {
                    return;
                }

                foreach (var message in messages)
                {
                    var path = GetFreePath(dialog.SelectedPath, message.Subject.Value);
                    CreateMailExtension.SaveMail(new ExportMessageData(message), path);
                }
            }
        }

        private static IEnumerable<MailMessage> GetMessages(object parameter)
        {
            var rows = parameter as IEnumerable;
            if (rows == null)
            {
                return Enumerable.Empty<MailMessage>();
            }

            return rows.Cast<object>()
                       .Select(row => row is ModelVM ? ((ModelVM)row).Data : row)
                       .OfType<MailMessage>();
        }

        /// <summary>
        /// A file named after the subject (characters not allowed in file names replaced) that
        /// does not exist yet, e.g. "Meeting.eml", then "Meeting (2).eml".
        /// </summary>
        private static string GetFreePath(string folder, string subject)
        {
            var name = string.IsNullOrWhiteSpace(subject) ? "Mail" : subject.Trim();
            name = Path.GetInvalidFileNameChars().Aggregate(name, (current, c) => current.Replace(c, '_'));
            if (name.Length > 100)
            {
                name = name.Substring(0, 100);
            }

            var path = Path.Combine(folder, name + ".eml");
            for (var i = 2; File.Exists(path); i++)
            {
                path = Path.Combine(folder, string.Format("{0} ({1}).eml", name, i));
            }
            return path;
        }
    }
}
