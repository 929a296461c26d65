/*
 * A controller with no state of its own that passes trace messages and visibility toggles straight
 * to its TraceViewContent; both methods depend on ViewContent already being assigned.
 */
namespace WPFComponents.Workspace.Trace
{
    using Core;
    using WPFComponents.Workspace.Command;
    using global::Services.Trace;

    /// <summary>
    /// Represents the trace view controller.
    /// </summary>
    public class TraceViewController : AbstractController<TraceViewContent>
    {
        #region Public Methods

        public void AddTraceMessage(TraceLevel traceLevel, string message)
        {
            ViewContent.AddTraceMessage(traceLevel, message);
        }

        public void AlterVisibility()
        {
            ViewContent.AlterVisibility();
        }
        #endregion Public Methods

    }
}
