using System.Windows;
using Common.MapLibrary.Windows;
using Common.Resources;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.ViewModels;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Shows the Link Analysis introduction, from which its demo can be started.
    /// </summary>
    class ShowLKAIntroductionCommandTrigger : BaseCommandTrigger
    {
        public override void Execute(object parameter)
        {
            var window = new GenericWindow
                         {
                             Width = 600,
                             SizeToContent = SizeToContent.Height,
                             ResizeMode = ResizeMode.NoResize,
                             WindowStyle = WindowStyle.ToolWindow,
                             WindowStartupLocation = WindowStartupLocation.CenterOwner,
                             Title = ResourceService.GetString("TryUFEDLinkAnalysis_T"),
                             DataContext = new LinkAnalysisIntroductionViewModel()
                         };
            WorkspaceManager.SetMainFormAsOwner(window);
            window.ShowDialog();
        }
    }
}
