using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Common.Resources;
using Data.Models;
using Logic.Services.Project;
using Services.Logger;
using Services.Messages;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Writes the access tokens of the active loaded project (its passwords of type Token) to an
    /// XML file the user picks.
    /// </summary>
    class ExportTokensCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveLoadedProject;
            if (project == null)
            {
                return;
            }

            var tokens = GetTokens(project.DataStore).ToList();
            if (tokens.Count == 0)
            {
                MessageService.Show(ResourceService.GetString("Error_NoTokensToExport"), ResourceService.GetString("ClientWorkspaceDefaultMenuStripExportTokens"), MessageInput.Ok, MessageType.Warning);
                return;
            }

            string fileName;
            using (var dialog = new SaveFileDialog { Filter = @"XML files (*.xml)|*.xml", FileName = "Tokens.xml", OverwritePrompt = true })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainOwner) != DialogResult.OK)
                {
                    return;
                }
                fileName = dialog.FileName;
            }

            try
            {
                WriteTokens(tokens, fileName);
                MessageService.Show(ResourceService.GetString("SuccessfullyExportTokens"), ResourceService.GetString("ClientWorkspaceDefaultMenuStripExportTokens"), MessageInput.Ok, MessageType.Information);
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                MessageService.Show(ex.Message, ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
            }
        }

        internal static IEnumerable<Password> GetTokens(Data.Store.DataStore dataStore)
        {
            return dataStore.Models.Where(c => c.ModelType == typeof(Password))
                            .SelectMany(c => c.Cast<Password>())
                            .Where(p => p.Type.HasContent && p.Type.Value == PasswordType.Token);
        }

        /// <summary>
        /// One Token element per token: the service, account, server and label as attributes, the
        /// token itself as the text.
        /// </summary>
        internal static void WriteTokens(IEnumerable<Password> tokens, string fileName)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("Tokens");
                foreach (var token in tokens)
                {
                    writer.WriteStartElement("Token");
                    WriteAttribute(writer, "Service", token.Service.Value);
                    WriteAttribute(writer, "Account", token.Account.Value);
                    WriteAttribute(writer, "Server", token.Server.Value);
                    WriteAttribute(writer, "Label", token.Label.Value);
                    writer.WriteString(token.Data.Value ?? string.Empty);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteAttribute(XmlWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteAttributeString(name, value);
            }
        }
    }
}
