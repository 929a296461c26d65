/*
 * Narrows the active-loaded-project trigger further: the command can run only when no carver
 * exists for the active project. It inherits the refreshes on project events.
 */
using System;

using Logic.Services.Carving;
using Logic.Services.Project;

namespace WPFComponents.Commands.Triggers.Base
{
    class BaseCarvingCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        #region C'tor

        public BaseCarvingCommandTrigger()
            : this(null)
        {
        }

        public BaseCarvingCommandTrigger(Action<object> execute, Predicate<object> canExecute = null)
            : base(execute, canExecute)
        {
        }

        #endregion

        #region ICommand

        public override bool CanExecute(object parameter)
        {
            // Because of short-circuit evaluation, CarverExists is only asked once the base has
            // found a loaded project.
            return base.CanExecute(parameter) && !CarvingService.CarverExists(ProjectService.ActiveProject);
        }

        #endregion
    }
}
