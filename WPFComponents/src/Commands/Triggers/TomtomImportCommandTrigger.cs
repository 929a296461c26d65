using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Imports the trip logs of a TomTom export back into the active loaded project.
    /// </summary>
    class TomtomImportCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public TomtomImportCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            // All of the import work happens in TomTomImportCommand. The parameter is ignored.
            new TomTomImportCommand().Run();
        }
    }
}
