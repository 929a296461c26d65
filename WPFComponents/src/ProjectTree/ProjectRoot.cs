/*
 * Root node of the project tree. Its caption is the project's name and is updated when the project
 * is renamed. It stores the project's Guid and adds a Close item to its context menu that runs the
 * close-project command.
 */
using System;
using System.Windows.Forms;
using Common.Resources;
using Data;
using WPFComponents.Workspace.Command;

namespace WPFComponents.ProjectTree
{
    public class ProjectRoot : ProjectNode
    {
        public ProjectRoot(ProjectState projectState)
            : base(ProjectNodeType.Root, projectState.Name)
        {
            ProjectGuid = projectState.Guid;
            projectState.PropertyChanged += ProjectStateChanged;
        }

        public Guid ProjectGuid { get; private set; }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            contextMenu.MenuItems.Add
            (
                ResourceService.GetString("GlobalClose"),
                delegate
                {
                    Close();
                }
            );
        }

        private static void Close()
        {
            var closeProjectCommand = new CloseProjectCommand();
            closeProjectCommand.Run();
        }
        /// <summary>
        /// Only a change to Name updates the caption. The sender is cast to ProjectState, so the
        /// event must come from the project state subscribed in the constructor.
        /// </summary>
        private void ProjectStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                Text = ((ProjectState)sender).Name;
            }
        }
    }
}
