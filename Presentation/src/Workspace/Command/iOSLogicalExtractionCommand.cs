/*
 * Sets up the iOS extraction command for logical extraction with no extra arguments; all running
 * behaviour comes from iOSExtractionCommand.
 */
namespace Presentation.Workspace.Command
{
    using WPFComponents.iOS;

    public class iOSLogicalExtractionCommand : iOSExtractionCommand
    {
        protected override string Args
        {
            get
            {
                return string.Empty;
            }
        }

        protected override iOSExtractionTypes iOSType
        {
            get
            {
                return iOSExtractionTypes.Logical;
            }
        }
    }
}
