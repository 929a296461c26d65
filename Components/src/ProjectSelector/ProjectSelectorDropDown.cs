/*
 * A toolbar drop-down lists the open projects as menu items and keeps track of one selected
 * project. It listens to ProjectService's project-created and project-closing events, and fills
 * itself from ProjectService.Projects when it is constructed. Adding and removing items goes
 * through the parent control's BeginInvoke when there is a parent, and runs directly otherwise.
 * Each selection change raises PropertyChanged for SelectedProject, and the button is enabled only
 * while it holds at least one item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Infrastructure.Events.Project;
using Logic.Services.Project;

namespace Components.ProjectSelector
{
    /// <summary>
    /// Drop-down of current open projects
    /// </summary>
    public class ProjectSelectorDropDown : ToolStripDropDownButton, INotifyPropertyChanged
    {
        /// <summary>
        /// Menu item tied to a single ProjectState. Its caption is read from the project's name,
        /// and setting the caption throws.
        /// </summary>
        private class ProjectToolStripMenuItem : ToolStripMenuItem
        {
            public ProjectToolStripMenuItem(ProjectState projectState)
            {
                ProjectState = projectState;
            }

            public ProjectState ProjectState { get; private set; }

            public override string Text
            {
                get { return ProjectState.Name; }
                set
                {
                    throw new NotSupportedException();
                }
            }
        }

        private ProjectState _selectedProject;

        public ProjectSelectorDropDown()
        {
            DropDownItemClicked += OnItemClicked;
            ProjectService.ProjectCreated += OnProjectCreated;
            ProjectService.ProjectClosing += OnProjectClosing;

            // A newly constructed item has no Parent yet, so these projects are added right away.
            // The first one added becomes the selection.
            AddCurrentProjects();

            UpdateEnabledState();
        }

        private void OnProjectCreated(object sender, ProjectEventArgs e)
        {
            AddProject(e.ProjectState);
        }

        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            RemoveProject(e.ProjectState);
        }

        private void OnItemClicked(object sender, ToolStripItemClickedEventArgs toolStripItemClickedEventArgs)
        {
           // The cast relies on every drop-down item being a ProjectToolStripMenuItem, which is
           // the only kind this class adds.
           SetSelected(((ProjectToolStripMenuItem)toolStripItemClickedEventArgs.ClickedItem).ProjectState);
        }

        private void SetSelected(ProjectState project)
        {
            SelectedProject = project;
            UpdateEnabledState();
        }

        public override string Text
        {
            // With no selection, a localized placeholder is shown. The setter throws, so the
            // caption can only change through SelectedProject.
            get { return SelectedProject != null ? SelectedProject.Name : ResourceService.GetString("ComponentsProjectSelectorProjectSelectorComboNoProjectsLoaded"); }
            set
            {
                throw new NotSupportedException();
            }
        }

        private void AddProject(ProjectState projectState)
        {
            if (Parent != null)
            {
                // Queues the add on the thread that owns the parent control. The item therefore
                // appears after AddProject has returned, not during the call.
                Parent.BeginInvoke(new Action(() =>
                                                  {
                                                      InnerAddProject(projectState);
                                                  }));
            }
            else
            {
                InnerAddProject(projectState);
            }
        }

        private void InnerAddProject(ProjectState projectState)
        {
            DropDownItems.Add(new ProjectToolStripMenuItem(projectState));

            // Only the item that makes the count 1 is auto-selected. Adding a project to an empty
            // list selects it, while later additions leave the selection as it is.
            if (DropDownItems.Count == 1)
            {
                SetSelected(projectState);
            }
            UpdateEnabledState();
        }

        private void RemoveProject(ProjectState projectState)
        {
            if (Parent != null)
            {
                Parent.BeginInvoke(new Action(() =>
                                              {
                                                  InnerRemoveProject(projectState);
                                              }));
            }
            else
            {
                InnerRemoveProject(projectState);
            }
        }

        private void InnerRemoveProject(ProjectState projectState)
        {
            // Finds the item by comparing ProjectState with ==.
            var item = DropDownItems.Cast<ProjectToolStripMenuItem>().FirstOrDefault(i => i.ProjectState == projectState);
            DropDownItems.Remove(item);
            // If the closed project was the selected one, the selection moves to
            // ProjectService.ActiveOrFirst.
            if (SelectedProject == projectState)
            {
                SetSelected(ProjectService.ActiveOrFirst);
            }
            UpdateEnabledState();
        }

        private void AddCurrentProjects()
        {
            foreach (var project in ProjectService.Projects)
            {
                AddProject(project);
            }                
        }

        private void UpdateEnabledState()
        {
            // Disabled when empty, for example after the last project closes.
            if (DropDownItems.Count > 0)
                Enabled = true;
            else
                Enabled = false;
        }

        public ProjectState SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                _selectedProject = value;
                // Raised on every assignment, even when the value stays the same.
                OnPropertyChanged("SelectedProject");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propName));
        }
    }
}
