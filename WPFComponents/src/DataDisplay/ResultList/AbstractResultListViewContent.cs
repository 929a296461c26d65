/*
 * Base view content that hosts a Windows Forms result list and tool strip inside WPF and keeps the
 * panel title showing the result count. The constructor places both controls in a form with no top
 * level inside a WindowsFormsHost. Initialize forwards the list events to the controller. The
 * count methods rebuild the title from localized format strings and move to the workspace thread
 * when called from another thread.
 */
using Common.Resources;
using System.Windows.Forms.Integration;
using Components.FilterableVirtualListView;
using System;
using WPFComponents.Core;
using WPFComponents.Utils;
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using System.Windows.Forms;
using Components.VirtualListView;
using System.Windows;
using WPFComponents.Workspace;

namespace WPFComponents.DataDisplay.ResultList
{
    internal abstract class AbstractResultListViewContent<TView, TController> : AbstractViewContent<TController> where TView : AbstractResultListViewContent<TView, TController> where TController : AbstractResultListController<TController, TView>
    {
        private readonly WindowsFormsHost _windowsFormsHost;
        protected AbstractResultListViewContent(FilterableVirtualListViewControl resultsList, ResultsOutputToolStrip toolStrip, string outputName)
        {
            ResultsList = resultsList;
            OutputName = outputName;
            Title = outputName;
            ToolStrip = toolStrip;

            _windowsFormsHost = new WindowsFormsHost();
            // Because the form is not top level, it can be placed as the child of the WPF host,
            // with the list and tool strip added as its controls.
            var containerForm = new Form { TopLevel = false, FormBorderStyle = FormBorderStyle.FixedSingle };
            containerForm.Controls.Add(resultsList);
            containerForm.Controls.Add(toolStrip);
            _windowsFormsHost.Child = containerForm;
            Content = _windowsFormsHost;
        }

        public override void Initialize()
        {
            // The lambdas read Controller each time an event fires, not when subscribing.
            ResultsList.ItemsChanged += (o, e) =>
            {
                Controller.OnResultListItemsChanged(e);
            };
            ResultsList.SelectedIndexChanged += (o, e) =>
            {
                Controller.OnSelectedItemIndexChanged();
            };
            ResultsList.ItemClicked += (o, e) =>
            {
                Controller.OnResultsListItemClicked(e);
            };
            ResultsList.DoubleClick += (o, e) =>
            {
                Controller.OnResultsListDoubleClick();
            };
            // Unlike the lambdas, this method group binds to the controller present at
            // subscription time; it receives the whole data count used for the filtered title.
            ResultsList.ItemsCountChanged += Controller.OnItemCountChanged;
            // The plain count change rebuilds the title with the current row count only.
            ResultsList.ItemCountChanged += OnItemsCountChanged;

            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ToolStrip may be null here; ResultsList may not.
                _windowsFormsHost.Dispose();
                DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
                ResultsList.Dispose();
                ToolStrip?.Dispose();
                DisposeHelper.UnhookObject(ResultsList);
                DisposeHelper.UnhookObject(ToolStrip);
            }

            base.Dispose(disposing);
        }

        private void OnItemsCountChanged(object sender, EventArgs eventArgs)
        {
            SetResultsCount(OutputName);
        }

        public void SetResultCountForFilter(string name, int origCount)
        {
            // When called off the workspace thread, the call is posted again through
            // SafeThreadCall and this one returns at once.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<string, int>(SetResultCountForFilter, name, origCount);
                return;
            }

            var count = ResultsList.Count;
            // Example: 40 rows shown of 40 in all gives the plain count title, while 12 of 40 uses
            // the out-of format with the name, 12 and 40.
            if (count == origCount)
            {
                SetResultsCount(name);
                return;
            }

            // ReSharper disable once RedundantStringFormatCall
            Title = string.Format(ResourceService.GetString("ClientDataDisplayResultListDisplayResultsOutOf"), name, count, origCount);
        }

        public void SetResultsCount(string name)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<string>(SetResultsCount, name);
                return;
            }

            var count = ResultsList.Count;
            // The format receives the name and the row count the list currently reports.
            Title = string.Format(ResourceService.GetString("ClientDataDisplayResultListDisplayResults"), name, count);
        }

        internal string OutputName { get; private set; }
        protected ResultsOutputToolStrip ToolStrip { get; private set; }
        protected FilterableVirtualListViewControl ResultsList { get; private set; }

        /// <summary>
        /// Exposes the list as a plain Windows Forms control; the hex controllers cast it back to
        /// ResultsList.
        /// </summary>
        public System.Windows.Forms.Control Control => ResultsList;
    }
}
