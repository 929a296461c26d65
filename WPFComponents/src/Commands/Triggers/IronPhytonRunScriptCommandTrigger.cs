using System.Windows.Forms;
using Common.Resources;
using Logic.Services.Project;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Python;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Asks for a Python script and runs it on the active project, with or without debug
    /// information; licensed by "PythonMenu" and not run by the reader.
    /// </summary>
    class IronPhytonRunScriptCommandTrigger : BaseProjectCountCommandTrigger
    {
        private readonly bool _debug;

        public IronPhytonRunScriptCommandTrigger(bool debug)
        {
            _debug = debug;
            FeatureName = "PythonMenu";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveOrFirst;
            if (project == null)
            {
                return;
            }

            string fileName;
            using (var dialog = new OpenFileDialog
                                {
                                    Title = ResourceService.GetString("PresentationDebuggerPythonDebugScriptCommandScriptLocation"),
                                    Filter = @"Python scripts (*.py)|*.py|All files (*.*)|*.*",
                                    CheckFileExists = true
                                })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainOwner) != DialogResult.OK)
                {
                    return;
                }
                fileName = dialog.FileName;
            }

            // The window shows while the script runs and closes itself when it ends.
            var window = WorkspaceManager.CreateWindow<PythonRunScriptWindow>();
            window.RunScript(project, fileName, _debug);
        }
    }
}
