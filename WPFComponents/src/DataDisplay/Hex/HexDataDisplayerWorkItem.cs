/*
 * Builds and runs a hex data display. Initialize creates a dock control, the hex, values,
 * bookmarks and highlights view controllers, and a tool strip and status strip, then wires the hex
 * view's data, offset and selection events both to this work item and to the values view. The
 * status handlers format length, offset and selection text by the controller's InfoBase and decide
 * whether copying is enabled, which the tool strip re-reads after UpdateAll. Data, regex and
 * string search panes each get a filterable, exportable results list and dock at the bottom. A
 * configuration-update subscription is added in Initialize and removed in Close.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;

using Common.Resources;

using Logic.Services.ApplicationConfiguration;

using Utils.Collections;

using Services.Configuration;

using WPFComponents.CommandStrip;
using WPFComponents.CommandStrip.Attachers.Export;
using WPFComponents.Core;
using WPFComponents.DataDisplay.Hex.Bookmarks;
using WPFComponents.DataDisplay.Hex.Search.String;
using WPFComponents.DataDisplay.Hex.Search.Regex;
using WPFComponents.Utils;
using WPFComponents.CommandStrip.Attachers;
using WPFComponents.DataDisplay.Hex.Search;
using WPFComponents.DataDisplay.Hex.Search.Data;
using WPFComponents.Docking;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.Hex.Values;
using WPFComponents.DataDisplay.Hex.Highlights;

using Components.HexView;
using Components.Search;

using Data.Memory;
using WPFComponents.DataDisplay.ResultList;


namespace WPFComponents.DataDisplay.Hex
{
	internal class HexDataDisplayerWorkItem : AbstractWorkItem<HexDataDisplayerController>
	{
		private HexDockControl _hexDockControl;
		private HexDataViewController _hexDataViewController;
		private ValuesViewController _valuesViewController;
		private BookmarksViewController _bookmarksViewController;
		private HighlightsViewController _highlightsViewController;
		private HexDataDisplayerToolStrip _toolStrip;
		private HexDataDisplayerStatusStrip _statusStrip;
		/// <summary>
		/// Starts as offset 0 and false; it is only stored and exposed through JumpStep, and this
		/// class does not read it itself.
		/// </summary>
		private Pair<long, bool> _jumpStep = new Pair<long, bool>(0, false);
		/// <summary>
		/// True until the first selection change, then false whenever the selection length is zero;
		/// read by CopyMenuCommandStatusEvaluator.
		/// </summary>
		private bool _enableCopy = true;

		public HexDataDisplayerWorkItem()
		{
			Title = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexView");
		}

		public override void Initialize()
		{
			// Matched by the unsubscribe in Close; without it the service would keep calling
			// OnConfigurationUpdate after this work item closes.
			ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;

			_hexDockControl = new HexDockControl();
			// The base class's DockManager is taken from the new dock control before any view is
			// created or shown.
			DockManager = _hexDockControl.DockManager;

			_valuesViewController = ViewControllerFactory.Create<ValuesViewContent, ValuesViewController>(this);
			_bookmarksViewController = ViewControllerFactory.Create<BookmarksViewContent, BookmarksViewController>(this);
			_hexDataViewController = ViewControllerFactory.Create<HexDataViewContent, HexDataViewController>(this);

			// The highlights list and its tool strip are built first so the export and filter
			// attachers can bind them before the view content is created around them.
			HighlightsList highlites = new HighlightsList(Components.Search.Filters.SubstringFilter);
			HighlightsViewToolStrip highlightsViewToolStrip = new HighlightsViewToolStrip();

			ExportAttacher.Attach(highlites, highlightsViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsHighlights"));
			FilterAttacher.Attach(highlites, highlightsViewToolStrip);

			// The lambda hands the prebuilt list and tool strip to the content; the controller
			// comes from the default factory.
			_highlightsViewController = ViewControllerFactory.Create(() =>
				{
					return new HighlightsViewContent(highlites, highlightsViewToolStrip);
				},
				ViewControllerFactory.DefaultControllerFactory<HighlightsViewController>,
				this);

			_hexDockControl.ValuesPane.Content = _valuesViewController.ViewContent;
			_hexDockControl.BookmarksPane.Content = _bookmarksViewController.ViewContent;
			_hexDockControl.HighlightsPane.Content = _highlightsViewController.ViewContent;
			ShowView(_hexDataViewController.ViewContent, ViewStyle.Document, false);

			// The tool strip gets this work item, and the field is assigned in the same expression
			// that hosts it.
			_hexDockControl.ToolStripHost.Child = _toolStrip = new HexDataDisplayerToolStrip(this);
			_hexDockControl.StatusStripHost.Child = _statusStrip = new HexDataDisplayerStatusStrip();

			Content = _hexDockControl;

			// Configuration is loaded before the hex view events are hooked, so the handlers
			// format text with the loaded InfoBase.
			Controller.LoadConfiguration();

			// These handlers are added before the values view's, so on each event this work item's
			// handler runs first.
			_hexDataViewController.HexDataChanged += OnHexDataChange;
			_hexDataViewController.HexOffsetChanged += OnHexOffsetChange;
			_hexDataViewController.HexSelectionLengthChange += OnHexSelectionChange;

			_hexDataViewController.HexDataChanged += _valuesViewController.OnHexDataChange;
			_hexDataViewController.HexSelectionLengthChange += _valuesViewController.OnHexSelectionChange;
			_hexDataViewController.HexOffsetChanged += _valuesViewController.OnHexOffsetChange;

			// Base initialization runs last, after Content and all views are in place.
			base.Initialize();
		}

		public void UpdateView(MemoryRange memoryRange)
		{
			_toolStrip.UpdateView(memoryRange);
		}

		/// <summary>
		/// Every call makes a new pane with its own results list; nothing is reused. The pane is
		/// docked at the bottom and focused.
		/// </summary>
		public DataSearchController CreateNewDataSearch()
		{
			SearchResultsList results = new SearchResultsList(Components.Search.Filters.SubstringFilter);
			DataSearchViewToolStrip searchViewToolStrip = new DataSearchViewToolStrip();

			ExportAttacher.Attach(results, searchViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayDataSearch"));
			FilterAttacher.Attach(results, searchViewToolStrip);

			DataSearchController newSearch = ViewControllerFactory.Create(() =>
			{
				return new DataSearchViewContent(results, searchViewToolStrip);
			},
			ViewControllerFactory.DefaultControllerFactory<DataSearchController>,
			this);

			ShowView(newSearch.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
			FocusView(newSearch.ViewContent);

			return newSearch;
		}

		/// <summary>
		/// Scans ViewContents in order and takes the first data search pane whose control is
		/// visible; hidden panes are skipped, so if all are hidden a new one is created.
		/// </summary>
		public DataSearchController GetActiveDataSearch()
		{
			IViewContent foundController = null;

			foreach (IViewContent iviewContent in ViewContents)
			{
				if (iviewContent is DataSearchViewContent && ((DataSearchViewContent)iviewContent).Control.Visible == true)
				{
					foundController = iviewContent;
					break;
				}
			}

			if (foundController != null)
			{
				return (DataSearchController)foundController.Controller;
			}
			else
			{
				return CreateNewDataSearch();
			}
		}

		/// <summary>
		/// Same steps as CreateNewDataSearch, but with a regex tool strip and content.
		/// </summary>
		public RegexSearchController CreateNewRegexSearch()
		{
			SearchResultsList results = new SearchResultsList(Components.Search.Filters.SubstringFilter);
			RegexSearchViewToolStrip searchViewToolStrip = new RegexSearchViewToolStrip();

			ExportAttacher.Attach(results, searchViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayRegexSearch"));
			FilterAttacher.Attach(results, searchViewToolStrip);

			RegexSearchController newSearch = ViewControllerFactory.Create(() =>
			{
				return new RegexSearchViewContent(results, searchViewToolStrip);
			},
			ViewControllerFactory.DefaultControllerFactory<RegexSearchController>,
			this);

			ShowView(newSearch.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
			FocusView(newSearch.ViewContent);

			return newSearch;
		}

		/// <summary>
		/// Same lookup as GetActiveDataSearch, restricted to regex search panes.
		/// </summary>
		public RegexSearchController GetActiveRegexSearch()
		{
			IViewContent foundController = null;

			foreach (IViewContent iviewContent in ViewContents)
			{
				if (iviewContent is RegexSearchViewContent && ((RegexSearchViewContent)iviewContent).Control.Visible == true)
				{
					foundController = iviewContent;
					break;
				}
			}

			if (foundController != null)
			{
				return (RegexSearchController)foundController.Controller;
			}
			else
			{
				return CreateNewRegexSearch();
			}
		}

		/// <summary>
		/// Uses a string-specific results list type; otherwise the same steps as the other
		/// searches.
		/// </summary>
		public StringSearchViewController CreateNewStringSearch()
		{
			StringSearchResultsList results = new StringSearchResultsList(Components.Search.Filters.SubstringFilter);
			StringSearchViewToolStrip stringsViewToolStrip = new StringSearchViewToolStrip();

			ExportAttacher.Attach(results, stringsViewToolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayStringSearch"));
			FilterAttacher.Attach(results, stringsViewToolStrip);

			StringSearchViewController newSearch = ViewControllerFactory.Create(() =>
			{
				return new StringSearchViewContent(results, stringsViewToolStrip);
			},
			ViewControllerFactory.DefaultControllerFactory<StringSearchViewController>,
			this);

			ShowView(newSearch.ViewContent, ViewStyle.Docking, DockingState.DockBottom, true);
			FocusView(newSearch.ViewContent);

			return newSearch;
		}

		/// <summary>
		/// Same lookup as GetActiveDataSearch, restricted to string search panes.
		/// </summary>
		public StringSearchViewController GetActiveStringSearch()
		{
			IViewContent foundController = null;

			foreach (IViewContent iviewContent in ViewContents)
			{
				if (iviewContent is StringSearchViewContent && ((StringSearchViewContent)iviewContent).Control.Visible == true)
				{
					foundController = iviewContent;
					break;
				}
			}

			if (foundController != null)
			{
				return (StringSearchViewController)foundController.Controller;
			}
			else
			{
				return CreateNewStringSearch();
			}
		}

		public void UpdateToolStripStatus()
		{
			_toolStrip.UpdateAll();
		}

		/// <summary>
		/// The item argument is ignored; the status depends only on the last selection length seen.
		/// </summary>
		public CommandItemStatus CopyMenuCommandStatusEvaluator(ICommandItem item)
		{
			if (_enableCopy == false)
			{
				return CommandItemStatus.Disabled;
			}
			else
			{
				return CommandItemStatus.Active;
			}
		}

		/// <summary>
		/// Views are closed unconditionally before the base close, and the base result is returned
		/// whatever force is.
		/// </summary>
		public override bool Close(bool force)
		{
			ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;

			CloseAllViews();
			return base.Close(force);
		}

		/// <summary>
		/// A null stream counts as length 0. For example, a 4096-byte stream passes 4096 to the
		/// length resource picked by InfoBase. Any other InfoBase value leaves the text null.
		/// </summary>
		private void OnHexDataChange(Stream data, long selectionOffset, long selectionLength)
		{
			string Lentgh = null;

			long length = data != null ? data.Length : 0;

			switch (HexDataDisplayerController.InfoBase)
			{
				case HexInfoBase.Decimal:
					Lentgh = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthDecimal", length);
					break;
				case HexInfoBase.Hex:
					Lentgh = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthHex", length);
					break;
				case HexInfoBase.Both:
					Lentgh = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexDataDisplayerWorkItemLengthBoth", length);
					break;
				default:
					break;
			}

			_statusStrip.LengthValue = Lentgh;
			// Also refreshes the offset and selection text and the copy state, then updates the
			// bookmarks.
			OnHexSelectionChange(selectionOffset, selectionLength);
			_bookmarksViewController.Update();
		}

		/// <summary>
		/// Only the offset text changes here; the selection text and copy state are left as they
		/// are.
		/// </summary>
		private void OnHexOffsetChange(long offset)
		{
			string Offset = null;

			switch (HexDataDisplayerController.InfoBase)
			{
				case HexInfoBase.Decimal:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetDec", offset);
					break;
				case HexInfoBase.Hex:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetHex", offset);
					break;
				case HexInfoBase.Both:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetBoth", offset);
					break;
				default:
					break;
			}

			_statusStrip.OffsetValue = Offset;
		}

		private void OnHexSelectionChange(long selectionOffset, long selectionLength)
		{
			string Offset = null;
			string Selection = null;

			switch (HexDataDisplayerController.InfoBase)
			{
				case HexInfoBase.Decimal:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetDec", selectionOffset);
					Selection = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionDec", selectionLength);
					break;
				case HexInfoBase.Hex:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetHex", selectionOffset);
					// Only in hex mode does a negative length use its own resource, with the
					// magnitude passed: -16 gives 16. Decimal and Both pass the signed value.
					Selection =  selectionLength >= 0 ? ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionHex", selectionLength) : ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionHexNegetive", -selectionLength);
					break;
				case HexInfoBase.Both:
					Offset = ResourceService.GetString("ClientDataDisplayHexDataDisplayOffsetBoth", selectionOffset);
					Selection = ResourceService.GetString("ClientDataDisplayHexDataDisplaySelectionBoth", selectionLength);
					break;
				default:
					break;
			}

			// This overwrites any offset text set by OnHexOffsetChange with the selection offset.
			_statusStrip.OffsetValue = Offset;
			_statusStrip.SelectionValue = Selection;

			// Any nonzero length, negative included, enables copy; UpdateAll then re-evaluates the
			// tool strip commands.
			_enableCopy = (selectionLength == 0) ? false : true;
			UpdateToolStripStatus();
		}

		/// <summary>
		/// Reloads the configuration and replays a data change with the current data and selection,
		/// so all status text is reformatted in the new base.
		/// </summary>
		private void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
		{
			Controller.LoadConfiguration();
			OnHexDataChange(_hexDataViewController.Data, _hexDataViewController.SelectionOffset, _hexDataViewController.SelectionLength);
		}

		/// <summary>
		/// Selecting or deselecting this work item moves keyboard focus into or out of the hex
		/// view.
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
			get
			{
				return _hexDataViewController;
			}
		}

		public BookmarksViewController BookmarksViewController
		{
			get
			{
				return _bookmarksViewController;
			}
		}

		public HighlightsViewController HighlightsViewController
		{
			get
			{
				return _highlightsViewController;
			}
		}

		/// <summary>
		/// Read live from the tool strip's jump box, so it works only after Initialize has created
		/// _toolStrip.
		/// </summary>
		public Pair<long, bool> OffsetJump
		{
			get
			{
				return _toolStrip.JumpBox.CurrentJumpValue;
			}
		}

		public Pair<long, bool> JumpStep
		{
			get
			{
				return _jumpStep;
			}
			set
			{
				_jumpStep = value;
			}
		}

		/// <summary>
		/// Pushes the value and its hex flag into the jump box.
		/// </summary>
		public void SetOffsetJump(long jumpValue, bool hex)
		{
			_toolStrip.JumpBox.SetJumpValue(jumpValue, hex);
		}

		/// <summary>
		/// Assumes Initialize has run. Each host is disposed and then has DisposeWindowsFormsHost
		/// called; the strips themselves are disposed after that. The base dispose runs in both
		/// cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_hexDockControl.StatusStripHost.Dispose();
				_hexDockControl.ToolStripHost.Dispose();

				_hexDockControl.StatusStripHost.DisposeWindowsFormsHost();
				_hexDockControl.ToolStripHost.DisposeWindowsFormsHost();

				_toolStrip.Dispose();
				_statusStrip.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
