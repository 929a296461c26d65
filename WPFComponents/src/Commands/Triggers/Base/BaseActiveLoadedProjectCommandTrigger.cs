/*
 * Base command trigger that can execute only while the project service reports an active loaded
 * project. It subscribes to the active-project-changed, loaded and closed events and calls Refresh
 * with each event's args, so executability is reassessed when the project state changes.
 */
using System;

using Infrastructure.Events.Project;
using Logic.Services.Project;

namespace WPFComponents.Commands.Triggers.Base
{
    class BaseActiveLoadedProjectCommandTrigger : BaseCommandTrigger
    {
        #region C'tor

        /// <summary>
        /// The parameterless form passes a null execute action, leaving Execute to the base or a
        /// subclass.
        /// </summary>
        public BaseActiveLoadedProjectCommandTrigger()
            : this(null)
        {
        }

        public BaseActiveLoadedProjectCommandTrigger(Action<object> execute, Predicate<object> canExecute = null)
            : base(execute, canExecute)
        {
            ProjectService.ActiveProjectChanged += ProjectService_ProjectChanged;
            ProjectService.ProjectLoaded += ProjectService_ProjectChanged;
            ProjectService.ProjectClosed += ProjectService_ProjectChanged;
        }

        #endregion

        #region Event handlers

        private void ProjectService_ProjectChanged(object sender, ProjectEventArgs e)
        {
            Refresh(e);
        }

        #endregion

        #region ICommand

        public override bool CanExecute(object parameter)
        {
            // The base predicate is checked first, and the project condition is added on top of
            // it.
            return base.CanExecute(parameter) && ProjectService.ActiveLoadedProject != null;
        }

        #endregion
    }
}
