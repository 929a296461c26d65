/*
 * Builds and runs the hex display's docked layout: a main hex document view, docked values,
 * bookmarks and highlights panes, a tool strip and a status strip. Initialize must run before the
 * other members, because it creates all of these and subscribes this work item and the values view
 * to the hex view's data, offset and selection events. Each such event refreshes the status texts,
 * the copy command state and the tool strip. Data, regex and string searches each get their own
 * bottom-docked result view, and the GetActive methods reuse a visible one before creating
 * another. Configuration updates reload settings and replay the current data through the same
 * handlers until Close unhooks them.
 */
using System.Text;
using Utils.Collections;
using Components;
using Components.HexView;
using Common.Resources;
using System.Windows.Forms;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.DataDisplay.Hex.Search;
using Presentation.DataDisplay.Hex.Values;
using Presentation.DataDisplay.Hex.Bookmarks;
using Presentation.DataDisplay.Hex.Highlights;
using Presentation.CommandStrip;
using Presentation.ArgumentWrappers;
using Presentation.Core;
using Presentation.Docking;
using Presentation;
using Presentation.Commands;
using WPFComponents.Utils;
using Presentation.CommandStrip.Attachers.Export;
using Presentation.CommandStrip.Attachers;
using Presentation.DataDisplay.Hex.Search.Data;
using Components.Search;
using Presentation.DataDisplay.Hex.Search.Regex;
using Presentation.DataDisplay.Hex.Search.String;
using Presentation.DataDisplay.ResultList;
using Data.Memory;

namespace Presentation.DataDisplay.Hex
{
    /// <summary>
    /// The status handlers read the number base from the static InfoBase setting of the controller
    /// type.
    /// </summary>
    internal class HexDataDisplayerWorkItem : AbstractWorkItem<HexDataDisplayerController>
    {
        /// <summary>
        /// These are assigned only in Initialize, so any member that uses them fails with a
        /// NullReferenceException if called before it.
        /// </summary>
        private HexDockControl _hexDockControl = null;
        private HexDataViewController _hexDataViewController = null;
        private ValuesViewController _valuesViewController = null;
        private BookmarksViewController _bookmarksViewController = null;
        private HighlightsViewController _highlightsViewController = null;
        private HexDataDisplayerToolStrip _toolStrip = null;
        private HexDataDisplayerStatusStrip _statusStrip = null;

        // Navigation
        private Pair<long, bool> _jumpStep = new Pair<long, bool>(0, false);
        /// <summary>
        /// Set by OnHexSelectionChange and read by CopyMenuCommandStatusEvaluator; it starts true,
        /// so copy stays enabled until the first selection event arrives.
        /// </summary>
        private bool _enableCopy = true;

        public HexDataDisplayerWorkItem()
        {
            Title = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexView");
        }

        public override void Initialize()
        {
            //Init Configuration
            Logic.Services.ApplicationConfiguration.ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;

            // Create Layout
            _hexDockControl = new HexDockControl();
            // Takes the docking manager from the dock control before any view is shown, so the
            // views below are placed inside this layout.
            this.DockManager = _hexDockControl.DockManager;

            _valuesViewController = ViewControllerFactory.Create<ValuesViewContent, ValuesViewController>((IWorkItem)this);
            _bookmarksViewController = ViewControllerFactory.Create<BookmarksViewContent, BookmarksViewController>((IWorkItem)this);
            _hexDataViewController = ViewControllerFactory.Create<HexDataViewContent, HexDataViewController>((IWorkItem)this);

            // The list filters by substring, and export and filter commands are attached to the
            // tool strip before the view content is built around both.
            HighlightsList highlites = new HighlightsList(new CheckFilter(Filters.SubstringFilter));
            HighlightsViewToolStrip highlightsViewToolStrip = new HighlightsViewToolStrip();

            ExportAttacher.Attach(highlites, highlightsViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsHighlights"));
            FilterAttacher.Attach(highlites, highlightsViewToolStrip);

            // A content delegate is used instead of a default constructor so the view content
            // receives the list and tool strip prepared above.
            _highlightsViewController = ViewControllerFactory.Create<HighlightsViewContent, HighlightsViewController>(
                delegate { return new HighlightsViewContent(highlites, highlightsViewToolStrip); },
                ViewControllerFactory.DefaultControllerFactory<HighlightsViewController>,
                this);

            // The three side panes receive their view contents directly, not through ShowView;
            // only the hex data view is shown as a document.
            _hexDockControl.ValuesPane.Content = _valuesViewController.ViewContent;
            _hexDockControl.BookmarksPane.Content = _bookmarksViewController.ViewContent;
            _hexDockControl.HighlightsPane.Content = _highlightsViewController.ViewContent;

            ShowView(_hexDataViewController.ViewContent, ViewStyle.Document, false);

            // The tool strip gets this work item and is kept in a field, because UpdateView,
            // UpdateToolStripStatus, the jump members and Dispose all use it.
            _hexDockControl.ToolStripHost.Child = _toolStrip = new HexDataDisplayerToolStrip(this);
            _hexDockControl.StatusStripHost.Child = _statusStrip = new HexDataDisplayerStatusStrip();

            Content = _hexDockControl;
            Controller.LoadConfiguration();

            // This work item subscribes before the values view, so on each hex view event its
            // handlers are attached first.
            _hexDataViewController.HexDataChanged += OnHexDataChange;
            _hexDataViewController.HexOffsetChanged += OnHexOffsetChange;
            _hexDataViewController.HexSelectionLengthChange += OnHexSelectionChange;

            _hexDataViewController.HexDataChanged += _valuesViewController.OnHexDataChange;
            _hexDataViewController.HexSelectionLengthChange += _valuesViewController.OnHexSelectionChange;
            _hexDataViewController.HexOffsetChanged += _valuesViewController.OnHexOffsetChange;

            base.Initialize();
        }

        public void UpdateView(MemoryRange memoryRange)
        {
            _toolStrip.UpdateView(memoryRange);
        }

        /// <summary>
        /// Each call builds a new result list and tool strip, so several data search views can
        /// exist at once; the new view docks at the bottom and takes focus.
        /// </summary>
        public DataSearchController CreateNewDataSearch()
        {
            SearchResultsList results = new SearchResultsList(new CheckFilter(Filters.SubstringFilter));
            DataSearchViewToolStrip searchViewToolStrip = new DataSearchViewToolStrip();

            ExportAttacher.Attach(results, searchViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayDataSearch"));
            FilterAttacher.Attach(results, searchViewToolStrip);

            DataSearchController dataSearchController = ViewControllerFactory.Create<DataSearchViewContent, DataSearchController>(
                delegate { return new DataSearchViewContent(results, searchViewToolStrip); },
                ViewControllerFactory.DefaultControllerFactory<DataSearchController>,
                this);

            ShowView(dataSearchController.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
            FocusView(dataSearchController.ViewContent);

            return dataSearchController;
        }

        /// <summary>
        /// Returns the controller of the first data search view in ViewContents whose control is
        /// visible. Hidden views are skipped, so with none visible a new view is created and
        /// returned. If that view's controller is not a DataSearchController, the as cast gives
        /// null.
        /// </summary>
        public DataSearchController GetActiveDataSearch()
        {
            IViewContent viewContent = null;

            //look for an open data search view
            foreach (IViewContent view in ViewContents)
            {
                //we found one so stop looking
                if (view is DataSearchViewContent && ((DataSearchViewContent)view).Control.Visible)
                {
                    viewContent = view;
                    break;
                }
            }

            //check the view exists
            if (viewContent != null)
            {
                return viewContent.Controller as DataSearchController;
            }
            else
            {
                return CreateNewDataSearch();
            }
        }

        /// <summary>
        /// Same steps as CreateNewDataSearch, but builds a regex search view with its own tool
        /// strip and export title.
        /// </summary>
        public RegexSearchController CreateNewRegexSearch()
        {
            SearchResultsList results = new SearchResultsList(new CheckFilter(Filters.SubstringFilter));
            RegexSearchViewToolStrip searchViewToolStrip = new RegexSearchViewToolStrip();

            ExportAttacher.Attach(results, searchViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayRegexSearch"));
            FilterAttacher.Attach(results, searchViewToolStrip);

            RegexSearchController regexSearchController = ViewControllerFactory.Create<RegexSearchViewContent, RegexSearchController>(
                delegate { return new RegexSearchViewContent(results, searchViewToolStrip); },
                ViewControllerFactory.DefaultControllerFactory<RegexSearchController>,
                this);

            ShowView(regexSearchController.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
            FocusView(regexSearchController.ViewContent);

            return regexSearchController;
        }

        /// <summary>
        /// Same lookup as GetActiveDataSearch, matching only visible regex search views and
        /// creating one when none is found.
        /// </summary>
        public RegexSearchController GetActiveRegexSearch()
        {
            IViewContent viewContent = null;

            //look for an open regex search view
            foreach (IViewContent view in ViewContents)
            {
                //we found one so stop looking
                if (view is RegexSearchViewContent && ((RegexSearchViewContent)view).Control.Visible)
                {
                    viewContent = view;
                    break;
                }
            }

            //check the view exists
            if (viewContent != null)
            {
                return viewContent.Controller as RegexSearchController;
            }
            else
            {
                return CreateNewRegexSearch();
            }
        }

        public StringSearchViewController CreateNewStringSearch()
        {
            // Unlike the data and regex searches, string results use their own list type, still
            // filtered by substring.
            StringSearchResultsList results = new StringSearchResultsList(new CheckFilter(Filters.SubstringFilter));
            StringSearchViewToolStrip stringsViewToolStrip = new StringSearchViewToolStrip();

            ExportAttacher.Attach(results, stringsViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayStringSearch"));
            FilterAttacher.Attach(results, stringsViewToolStrip);

            StringSearchViewController searchStringsController = ViewControllerFactory.Create<StringSearchViewContent, StringSearchViewController>(
                delegate { return new StringSearchViewContent(results, stringsViewToolStrip); },
                ViewControllerFactory.DefaultControllerFactory<StringSearchViewController>,
                this);

            ShowView(searchStringsController.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
            FocusView(searchStringsController.ViewContent);

            return searchStringsController;
        }

        /// <summary>
        /// Same lookup as GetActiveDataSearch, matching only visible string search views and
        /// creating one when none is found.
        /// </summary>
        public StringSearchViewController GetActiveStringSearch()
        {
            IViewContent viewContent = null;

            //look for an open string search view
            foreach (IViewContent view in ViewContents)
            {
                //we found one so stop looking
                if (view is StringSearchViewContent && ((StringSearchViewContent)view).Control.Visible)
                {
                    viewContent = view;
                    break;
                }
            }

            //check the view exists
            if (viewContent != null)
            {
                return viewContent.Controller as StringSearchViewController;
            }
            else
            {
                return CreateNewStringSearch();
            }
        }

        /// <summary>
        /// Updates the ToolStrip
        /// </summary>
        public void UpdateToolStripStatus()
        {
            _toolStrip.UpdateAll();
        }

        /// <summary>
        /// Copy is disabled only when the last selection had zero length; a negative length still
        /// leaves it active.
        /// </summary>
        public CommandItemStatus CopyMenuCommandStatusEvaluator(ICommandItem item)
        {
            if (!_enableCopy)
            {
                return CommandItemStatus.Disabled;
            }
            else
            {
                return CommandItemStatus.Active;
            }
        }

        public override bool Close(bool force)
        {
            // Unhooked before the views close, so a later configuration update no longer calls
            // back into this closed work item.
            Logic.Services.ApplicationConfiguration.ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
            CloseAllViews();

            return base.Close(force);
        }

        /// <summary>
        /// Shows the stream length in the base chosen by InfoBase; a null stream counts as length
        /// 0, and an InfoBase value outside the three cases leaves the text null. It then refreshes
        /// the selection texts and copy state and updates the bookmarks view.
        /// </summary>
        private void OnHexDataChange(System.IO.Stream data, long selectionOffset, long selectionLength)
        {
            string lengthString = null;
            long length = data != null ? data.Length : 0;

            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.ShowDec:
                    lengthString = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthDecimal", length);
                    break;
                case HexInfoBase.ShowHex:
                    lengthString = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthHex", length);
                    break;
                case HexInfoBase.ShowHexAndDec:
                    lengthString = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthBoth", length);
                    break;
            }           

            _statusStrip.LengthValue = lengthString;
            // Run on every data change, so the offset, selection and copy state match the new data
            // without waiting for a separate selection event.
            OnHexSelectionChange(selectionOffset, selectionLength);

             _bookmarksViewController.Update();
        }
        
        /// <summary>
        /// Sets only the offset text; the selection text and copy state are left as they were.
        /// </summary>
        private void OnHexOffsetChange(long offset)
        {            
            string offsetText = null;

            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.ShowDec:
                    offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetDec", offset);
                    break;
                case HexInfoBase.ShowHex:
                    offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetHex", offset);
                    break;
                case HexInfoBase.ShowHexAndDec:
                    offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetBoth", offset);
                    break;
            }

            _statusStrip.OffsetValue = offsetText;
        }

        /// <summary>
        /// Only the hex-only base treats a negative length specially: it uses a separate resource
        /// and passes the absolute value, so -16 is shown through that resource with 16. The
        /// decimal and combined bases pass the signed value unchanged.
        /// </summary>
        private void OnHexSelectionChange(long selectionOffset, long selectionLength)
        {
            string offsetText = null;
            string selectionText = null;

            switch (HexDataDisplayerController.InfoBase)
            {
                case HexInfoBase.ShowDec:
                    {
                        offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetDec", selectionOffset);
                        selectionText = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionDec", selectionLength);
                        break;
                    }
                case HexInfoBase.ShowHex:
                    {
                        offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetHex", selectionOffset);
                        if (selectionLength >= 0)
                        {
                            selectionText = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionHex", selectionLength);
                        }
                        else
                        {
                            selectionText = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionHexNegetive", -selectionLength);
                        }

                        break;
                    }

                case HexInfoBase.ShowHexAndDec:
                    {
                        offsetText = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetBoth", selectionOffset);
                        selectionText = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionBoth", selectionLength);
                        break;
                    }
            }

            // This overwrites the text set by OnHexOffsetChange with the selection's start offset.
            _statusStrip.OffsetValue = offsetText;
            _statusStrip.SelectionValue = selectionText;

            // For example, a length of 0 disables copy and a length of 5 or -5 enables it; the
            // tool strip refresh that follows applies the change.
            _enableCopy = (selectionLength != 0);

            UpdateToolStripStatus();
        }
        /// <summary>
        /// Reloads the configuration first, then replays the hex view's current data, selection
        /// offset and length, so the status strip switches to the newly loaded number base.
        /// </summary>
        private void OnConfigurationUpdate(global::Services.Configuration.ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            Controller.LoadConfiguration();
            OnHexDataChange(_hexDataViewController.Data, _hexDataViewController.SelectionOffset, _hexDataViewController.SelectionLength);
        }

        /// <summary>
        /// Selecting or deselecting the work item moves focus into or out of the hex data view.
        /// </summary>
        public override void OnSelected()
        {
            _hexDataViewController.Focus();
        }

        public override void OnDeselected()
        {
            _hexDataViewController.Unfocus();            
        }       

        public HexDataViewController HexDataViewController
        {
            get { return _hexDataViewController; }
        }

        public BookmarksViewController BookmarksViewController
        {
            get { return _bookmarksViewController; }
        }

        public HighlightsViewController HighlightsViewController
        {
            get { return _highlightsViewController; }
        }

        /// <summary>
        /// Read from the tool strip's jump box on each access rather than stored here.
        /// </summary>
        public Pair<long, bool> OffsetJump
        {
            get { return _toolStrip.JumpBox.CurrentJumpValue; }
        }

        public Pair<long, bool> JumpStep { get; set; }

        /// <summary>
        /// The hex flag tells the jump box the number base of the value it receives.
        /// </summary>
        public void SetOffsetJump(long jumpValue, bool hex)
        {
            _toolStrip.JumpBox.SetJumpValue(jumpValue, hex);
        }

        /// <summary>
        /// Only when disposing does it release the two hosts and then the strips created in
        /// Initialize; otherwise only the base runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _hexDockControl.StatusStripHost.Dispose();
                _hexDockControl.ToolStripHost.Dispose();

                DisposeHelper.DisposeWindowsFormsHost(_hexDockControl.StatusStripHost);
                DisposeHelper.DisposeWindowsFormsHost(_hexDockControl.ToolStripHost);

                _toolStrip.Dispose();
                _statusStrip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
