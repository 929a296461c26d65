/*
 * Puts a Windows Forms result list and tool strip inside a WPF host and passes list events on to a
 * controller. The constructor nests both controls in a child form, sets it as the host's child and
 * uses the host as content. Initialize wires the list events before base initialization, and
 * Dispose tears down the host and controls. The title shows the result count, and calls made off
 * the UI thread are sent to it through WorkspaceManager.
 */
using System;
using System.Windows.Forms.Integration;
using Presentation.DataDisplay.Hex.ResultsOutput;
using Presentation.Core;
using Presentation.Workspace;
using Common.Resources;
using Components.VirtualListView;
using Components.FilterableVirtualListView;
using WPFComponents.Utils;


namespace Presentation.DataDisplay.ResultList
{
    internal abstract class AbstractResultListViewContent<TView, TController> : AbstractViewContent<TController>
        where TView : AbstractResultListViewContent<TView, TController>
        where TController : AbstractResultListController<TController, TView>
    {
        private readonly WindowsFormsHost _windowsFormsHost;

        protected AbstractResultListViewContent(FilterableVirtualListViewControl resultsList,
                                                ResultsOutputToolStrip toolStrip, string outputName)
        {
            ResultsList = resultsList;
            OutputName = outputName;
            Title = outputName;
            ToolStrip = toolStrip;

            _windowsFormsHost = new WindowsFormsHost();
            // TopLevel is turned off because Windows Forms refuses to add a top-level form to
            // another control, which hosting needs.
            var form = new System.Windows.Forms.Form {TopLevel = false};
            form.Controls.Add(resultsList);
            form.Controls.Add(toolStrip);

            _windowsFormsHost.Child = form;

            Content = _windowsFormsHost;
        }

        public override void Initialize()
        {
            //events from the view, get passed on to the controller.
            ResultsList.ItemsChanged += (o, e) => Controller.OnResultListItemsChanged(e);
            ResultsList.SelectedIndexChanged += (o, e) => Controller.OnSelectedItemIndexChanged();
            ResultsList.ItemClicked += (o, e) => Controller.OnResultsListItemClicked(e);
            ResultsList.DoubleClick += (o, e) => Controller.OnResultsListDoubleClick();

            // The controller gets this event directly, while the next line keeps the title's count
            // current.
            ResultsList.ItemsCountChanged += Controller.OnItemCountChanged;
            ResultsList.ItemCountChanged += OnItemsCountChanged;
            // The events are wired before base initialization runs.
            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);

                ResultsList.Dispose();
                // The tool strip may be null, so it is only disposed when present.
                if (ToolStrip != null)
                {
                    ToolStrip.Dispose();
                }

                DisposeHelper.UnhookObject(ResultsList);
                DisposeHelper.UnhookObject(ToolStrip);
            }

            base.Dispose(disposing);
        }

        private void OnItemsCountChanged(object sender, EventArgs eventArgs)
        {
            SetResultsCount(OutputName);
        }

        /// <summary>
        /// Shows "out of" wording when a filter hides items, and the plain count when it hides
        /// none: for name "Search" with 12 of 40 shown, the format gets Search, 12 and 40.
        /// </summary>
        public void SetResultCountForFilter(string name, int origCount)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                // SafeThreadCall passes only the name, so origCount is carried in the lambda and
                // the method runs again on the UI thread.
                WorkspaceManager.SafeThreadCall<string>(n => SetResultCountForFilter(n, origCount), name);
                return;
            }

            int count = ResultsList.Count;
            // A filter that hides nothing falls back to the plain count title.
            if (count == origCount)
            {
                SetResultsCount(name);
                return;
            }

            Title = string.Format(ResourceService.GetString("ClientDataDisplayResultListDisplayResultsOutOf"), name, count, origCount);
        }

        public void SetResultsCount(string name)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                // The method calls itself again on the UI thread, because Title may only be set
                // there.
                WorkspaceManager.SafeThreadCall<string>(SetResultsCount, name);
                return;
            }

            int count = ResultsList.Count;
            Title = string.Format(ResourceService.GetString("ClientDataDisplayResultListDisplayResults"), name, count);
        }

        internal string OutputName { get; private set; }

        protected ResultsOutputToolStrip ToolStrip { get; private set; }
        protected FilterableVirtualListViewControl ResultsList { get; private set; }
        /// <summary>
        /// The result list is exposed as a plain Windows Forms control.
        /// </summary>
        public System.Windows.Forms.Control Control { get { return ResultsList; } }
    }
}
