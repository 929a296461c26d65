/*
 * Work item whose content is a new Infragistics XamDockManager with the NormalTheme, set up before
 * base initialization runs.
 */
using WPFComponents.Core;
using Infragistics.Windows.DockManager;

namespace WPFComponents.DataDisplay
{
    public class DockContainerWorkItem : AbstractWorkItem<DockContainerController>
    {
        public override void Initialize()
        {
            Content = DockManager = new XamDockManager();

            DockManager.Theme = "NormalTheme";

            base.Initialize();
        }
    }
}
