/*
 * Work item whose content is a new XamDockManager, which it also stores as its DockManager.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Infragistics.Windows.DockManager;
using Presentation.Core;
using Presentation.Services;
using Presentation.Services.ProjectTree;

namespace Presentation.DataDisplay
{
    public class DockContainerWorkItem : AbstractWorkItem<DockContainerController>
    {
        public override void Initialize()
        {
            // Both properties are assigned before base.Initialize is called, so they are already
            // set when it runs.
            Content = DockManager = new XamDockManager();

            base.Initialize();
        }
    }
}
