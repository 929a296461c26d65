/*
 * Builds the trace window by creating a TraceView bound to a new TraceViewModel and hosting it as
 * this content, under a localized title. Trace messages come in through AddTraceMessage and go to
 * the view model. AlterVisibility shows or hides the window.
 */
namespace  WPFComponents.Workspace.Trace
{
    using Common.Resources;
    using Core;
    using WPFComponents.Controls;
    using global::Services.Trace;
    using WPFComponents.ViewModels;

    /// <summary>
    /// Represents the trace view content.
    /// </summary>
    public class TraceViewContent : AbstractViewContent<TraceViewController>
    {
        private readonly Components.TraceView.TraceViewConfiguration _config = global::Services.Configuration.ConfigurationService.GetSection<Components.TraceView.TraceViewConfiguration>();
        private TraceView _view;
        private TraceViewModel _viewModel;

        /// <summary>
        /// Initializes new instance of the <see cref="TraceViewContent"/> class.
        /// </summary>
        public TraceViewContent()
        {
            Title = ResourceService.GetString("GlobalTraceWindow");

            _view = new TraceView();

            _viewModel = new TraceViewModel();
            _view.DataContext = _viewModel;

            Content = _view;
        }

        internal void AlterVisibility()
        {
            // Flips the current state, so two calls in a row put the window back where it was.
            IsVisible = !IsVisible;
        }

        public void AddTraceMessage(TraceLevel traceLevel, string message)
        {
            // The level goes to the view model as its enum name, so TraceLevel.Error becomes the
            // text "Error".
            _viewModel.Add(traceLevel.ToString(), message);
        }
    }
}
