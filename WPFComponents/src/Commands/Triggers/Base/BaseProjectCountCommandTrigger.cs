/*
 * Command trigger that can execute only while at least one project is loaded, on top of the base
 * check. It refreshes itself on every ProjectService.ProjectCountChanged event by passing the
 * event args to Refresh.
 */
using System;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using WPFComponents.Commands.Triggers.Base;

namespace WPFComponents.Commands.Triggers.Base
{
    class BaseProjectCountCommandTrigger : BaseCommandTrigger
    {
        /// <summary>
        /// Create an empty command
        /// </summary>
        public BaseProjectCountCommandTrigger() : this(null)
        {
        }

        /// <summary>
        /// Create a command that executes the specified delegates
        /// </summary>
        public BaseProjectCountCommandTrigger(Action<object> execute, Predicate<object> canExecute = null)
            : base(execute, canExecute)
        {
            // The handler on this static service event keeps each instance reachable for as long
            // as it stays subscribed.
            ProjectService.ProjectCountChanged += ProjectService_ProjectCountChanged;
        }

        private void ProjectService_ProjectCountChanged(object sender, ProjectEventArgs e)
        {
            Refresh(e);
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && ProjectService.ProjectsCount > 0;
        }
    }
}
