/*
 * Translates the application's DockingState values into the Infragistics dock manager's enums, one
 * for where a pane currently sits and one for where a pane should first appear. Both methods are
 * pure switches with no shared state. Each auto-hide state maps to the same side as its pinned
 * counterpart, so the auto-hide distinction is dropped in both results. Any value not named in a
 * switch throws ArgumentException.
 */
using System;

namespace Presentation.Docking
{
    internal static class DockingUtil
    {
        /// <summary>
        /// States with no docked side (NotSet, Unknown and Hidden) all become Unknown, Document
        /// stays Document and Float becomes Floating. For example, both DockLeft and
        /// DockLeftAutoHide return DockedLeft, so a caller cannot tell them apart from the result.
        /// </summary>
        public static Infragistics.Windows.DockManager.PaneLocation ToPaneLocation(DockingState dockingState)
        {
            switch (dockingState)
            {
                case DockingState.NotSet:
                    return Infragistics.Windows.DockManager.PaneLocation.Unknown;
                case DockingState.Unknown:
                    return Infragistics.Windows.DockManager.PaneLocation.Unknown;
                case DockingState.Document:
                    return Infragistics.Windows.DockManager.PaneLocation.Document;
                case DockingState.Float:
                    return Infragistics.Windows.DockManager.PaneLocation.Floating;
                case DockingState.DockTop:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedTop;
                case DockingState.DockLeft:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedLeft;
                case DockingState.DockBottom:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedBottom;
                case DockingState.DockRight:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedRight;
                case DockingState.DockTopAutoHide:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedTop;
                case DockingState.DockLeftAutoHide:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedLeft;
                case DockingState.DockBottomAutoHide:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedBottom;
                case DockingState.DockRightAutoHide:
                    return Infragistics.Windows.DockManager.PaneLocation.DockedRight;
                case DockingState.Hidden:
                    return Infragistics.Windows.DockManager.PaneLocation.Unknown;
                default:
                    // Reached only by a value outside the listed members, such as an integer cast
                    // to DockingState. The exception carries no message.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Unlike ToPaneLocation, nothing here maps to Unknown or Document. NotSet, Unknown,
        /// Document and Hidden all fall back to DockedLeft, and Float becomes DockableFloating. For
        /// example, DockingState.Document gives Document from ToPaneLocation but DockedLeft here.
        /// </summary>
        public static Infragistics.Windows.DockManager.InitialPaneLocation ToInitialPaneLocation(DockingState dockingState)
        {
            switch (dockingState)
            {
                case DockingState.NotSet:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                case DockingState.Unknown:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                case DockingState.Document:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                case DockingState.Float:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockableFloating;
                case DockingState.DockTop:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedTop;
                case DockingState.DockLeft:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                case DockingState.DockBottom:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedBottom;
                case DockingState.DockRight:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedRight;
                case DockingState.DockTopAutoHide:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedTop;
                case DockingState.DockLeftAutoHide:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                case DockingState.DockBottomAutoHide:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedBottom;
                case DockingState.DockRightAutoHide:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedRight;
                case DockingState.Hidden:
                    return Infragistics.Windows.DockManager.InitialPaneLocation.DockedLeft;
                default:
                    // Same rule as in ToPaneLocation: an unlisted value throws ArgumentException
                    // without a message.
                    throw new ArgumentException();
            }
        }
    }
}
