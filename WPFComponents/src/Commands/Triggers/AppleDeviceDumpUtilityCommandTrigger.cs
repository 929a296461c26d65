using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the iOS extraction utilities; licensed by "iOSPhysicalExtractionApp" and not run by
    /// the reader.
    /// </summary>
    class AppleDeviceDumpUtilityCommandTrigger : BaseCommandTrigger
    {
        public AppleDeviceDumpUtilityCommandTrigger()
        {
            FeatureName = "iOSPhysicalExtractionApp";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new iOSBrowserCommand().Run();
        }
    }
}
