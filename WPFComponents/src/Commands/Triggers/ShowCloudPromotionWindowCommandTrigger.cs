using System.Windows;
using Common.MapLibrary.Windows;
using Common.Resources;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.ViewModels;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Shows the cloud analysis introduction.
    /// </summary>
    class ShowCloudPromotionWindowCommandTrigger : BaseCommandTrigger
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
                             Title = ResourceService.GetString("CloudAnalyzerIntroductionCaption"),
                             DataContext = new CloudAnalyzerIntroductionViewModel()
                         };
            WorkspaceManager.SetMainFormAsOwner(window);
            window.ShowDialog();
        }
    }
}
