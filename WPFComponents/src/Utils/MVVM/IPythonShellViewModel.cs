/*
 * Python shell view model contract: restart command, script wrapper, selected project, and events
 * for project closing, changing and script updates.
 */
using System;
using System.Windows.Input;
using Data;
using Services.Python;

namespace WPFComponents.Utils.MVVM
{
    public interface IPythonShellViewModel
    {
        event Action<bool> OnProjectClosed;
        event Action<ScriptWrapper> OnScriptUpdated;
        event Action<ProjectState> OnProjectChanged; 
        ICommand RestartShellCommand { get; }
        ScriptWrapper ScriptWrapper { get; set; }
        ProjectState SelectedProject { get; set; }
    }
}
