using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Carves images out of the active project's images; licensed by "ImageCarving" and not run
    /// by the reader.
    /// </summary>
    class ImageCarvingCommandTrigger : BaseCarvingCommandTrigger
    {
        public ImageCarvingCommandTrigger()
        {
            FeatureName = "ImageCarving";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new CarveImagesCommand().Run();
        }
    }
}
