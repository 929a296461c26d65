/*
 * Holds a chart sheet's part-level settings and loads and saves them as the chartsheet XML part.
 * ReadXmlCore walks the child elements in a fixed sequence, filling the properties, the view lists
 * and the drawing, which comes from a related part. WriteXmlCore emits the same sequence from the
 * same state, so an element added to one method needs a matching change at the same position in
 * the other. Every public setter raises a change notification under its property name, while the
 * list-backed members are changed in place without one.
 */
#region

using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Office.Core.Serialization;
using Office.Drawing;
using Office.Spreadsheet.Drawing;
using Office.Vml;

#endregion

namespace Office.Spreadsheet
{
	public class Chartsheet : Sheet
	{
		#region Member Variables

		private ChartsheetProperties _sheetPr;
		private ChartsheetProtection _sheetProtection;
		private PageMargins _pageMargins;
		private ChartSheetPageSetup _pageSetup;
		private HeaderFooter _headerFooter;
		private Drawing.Drawing _drawing;
		private BitmapSource _picture;
		private ExtensionElement _extLst;
		private VmlDrawing _legacyDrawing;
		private VmlDrawing _legacyDrawingHF;

		/// <summary>
		/// These lists are created once and cleared in place on read, so a list handed out through
		/// CustomViews stays the live one across a reload.
		/// </summary>
		private readonly List<ChartsheetView> _sheetViews = new List<ChartsheetView>();
		private readonly List<CustomChartsheetView> _customSheetViews = new List<CustomChartsheetView>();
		private List<WebPublishItem> _webPublishItems = new List<WebPublishItem>();

		#endregion

		internal Chartsheet(Workbook workbook, SheetInfo info) :
			base(workbook, info)
		{
		}

		/// <summary>
		/// Yields no items, so base-class handling of custom sheet views sees none for a
		/// chartsheet; its own custom views live in _customSheetViews.
		/// </summary>
		internal override IEnumerable<CustomSheetView> GetCustomSheetViews()
		{
			yield break;
		}

		internal override string UriPrefix
		{
			get { return "/xl/chartsheets/sheet"; }
		}

		internal override string ContentType
		{
			get
			{
				return
					"application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
			}
		}

		internal override string RelationshipType
		{
			get
			{
				return
					"http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";
			}
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			// Optional elements are assigned through the property setters, so each assignment
			// raises a change notification even when nothing was read.
			using (ReadContext chartsheetContext = context.Read("chartsheet"))
			{
				Properties = chartsheetContext.ReadOptionalElement<ChartsheetProperties>
					("sheetPr");

				// The sheetViews element is read unconditionally, and the loop takes every
				// consecutive sheetView child; the list is cleared first so a reload replaces
				// rather than appends.
				using (ReadContext views = chartsheetContext.Read("sheetViews"))
				{
					Views.Clear();
					while (views.ReaderLocalName == "sheetView")
					{
						Views.Add(views.ReadElement<ChartsheetView>());
					}
				}

				Protection = chartsheetContext.ReadOptionalElement<ChartsheetProtection>
					("sheetProtection");

				// Cleared before refilling for the same reason as Views, so reading twice does not
				// duplicate custom views.
				_customSheetViews.Clear();
				_customSheetViews.AddRange(
					chartsheetContext.ReadElements<CustomChartsheetView>(
					"customSheetViews", "customSheetView"));

				PageMargins = chartsheetContext.ReadOptionalElement<PageMargins>
					("pageMargins");
				PageSetup = chartsheetContext.ReadOptionalElement<ChartSheetPageSetup>
					("pageSetup");
				HeaderFooter = chartsheetContext.ReadOptionalElement<HeaderFooter>
					("headerFooter");

				// A ShapeHelper is registered only when the context has no IShapeReader yet, so a
				// reader already present is kept.
				if (chartsheetContext.GetData<IShapeReader>() == null)
				{
					chartsheetContext.AddData<IShapeReader>(new ShapeHelper());
				}

				// The drawing element holds only a relationship id; the drawing itself is read
				// from the part that id points to, and the factory builds the Drawing passing
				// null.
				using (ReadContext drawingContext = chartsheetContext.Read("drawing"))
				{
					using (ReadContext target = drawingContext.OpenRelatedContext(
						drawingContext.GetString(OfficeConstants.RelationshipNamespace+ "id"),
						"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing"))
					{
						Drawing = target.ReadElement<Drawing.Drawing>
						(
							() => new Drawing.Drawing(null)
						);
					}
				}

				// The sheet-level and header/footer VML drawings go through the same helper under
				// their own element names.
				LegacyDrawing =
					LegacyDrawingHelper.ReadOptionalVmlElementAs(chartsheetContext, "legacyDrawing");
				LegacyDrawingHF =
					LegacyDrawingHelper.ReadOptionalVmlElementAs(chartsheetContext,
					"legacyDrawingHF");

				Background = PictureHelper.ReadOptionalPicture(chartsheetContext);

				// Web publish items are replaced, not appended, on each read.
				_webPublishItems.Clear();
				_webPublishItems.AddRange(ItemsHelper.ReadItems<WebPublishItem>(chartsheetContext,
					"webPublishItems"));

				Extension = chartsheetContext.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext chartsheetContext = context.Write("chartsheet"))
			{
				chartsheetContext.WriteOptionalElement(Properties);

				// Unlike customSheetViews below, the sheetViews element is written even when Views
				// is empty.
				using (WriteContext views = chartsheetContext.Write("sheetViews"))
				{
					foreach (ChartsheetView view in Views)
					{
						views.WriteElement(view);
					}
				}

				chartsheetContext.WriteOptionalElement(Protection);

				// customSheetViews is emitted only when there is at least one custom view.
				if (_customSheetViews.Count > 0)
				{
					using (WriteContext customViews =
						chartsheetContext.Write("customSheetViews"))
					{
						customViews.WriteElements(_customSheetViews);
					}
				}

				chartsheetContext.WriteOptionalElement(PageMargins);
				chartsheetContext.WriteOptionalElement(PageSetup);
				chartsheetContext.WriteOptionalElement(HeaderFooter);

				// Each save creates a new drawing part at the first free name from the
				// "./drawing{0}.xml" pattern and writes the drawing into it.
				using (WriteContext drawingContext = chartsheetContext.Write("drawing"))
				using (RelatedWriteContext drawingRelatedContext =
					drawingContext.CreateRelatedContext(
					SpreadsheetConstants.SpreadsheetDrawingNamespace,
					drawingContext.GetAvailableUri("./drawing{0}.xml"),
					"http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing",
					"application/vnd.openxmlformats-officedocument.drawing+xml"))
				{
					drawingRelatedContext.WriteElement(Drawing);
					// The r:id attribute can only be set here, because the id comes from the
					// relationship created for the new part.
					drawingContext.SetString(
						OfficeConstants.RelationshipNamespace + "id",
						drawingRelatedContext.Relationship.Id);
				}

				LegacyDrawingHelper.WriteOptionalVmlElementAs(LegacyDrawing,
					chartsheetContext, "legacyDrawing");
				LegacyDrawingHelper.WriteOptionalVmlElementAs(LegacyDrawingHF,
					chartsheetContext, "legacyDrawingHF");

				PictureHelper.WriteOptionalPicture(chartsheetContext, Background);
				ItemsHelper.WriteItems(chartsheetContext, _webPublishItems, "webPublishItems");

				chartsheetContext.WriteOptionalElement(Extension);
			}
		}

		public ChartsheetProperties Properties
		{
			get
			{
				return _sheetPr;
			}
			set
			{
				_sheetPr = value;
				NotifyPropertyChanged("Properties");
			}
		}

		/// <summary>
		/// Private: views are filled only by reading and exposed to no caller outside the class.
		/// </summary>
		private List<ChartsheetView> Views
		{
			get
			{
				return _sheetViews;
			}
		}

		public ChartsheetProtection Protection
		{
			get
			{
				return _sheetProtection;
			}
			set
			{
				_sheetProtection = value;
				NotifyPropertyChanged("Protection");
			}
		}

		/// <summary>
		/// Returns the live list; items added or removed through it raise no change notification
		/// but are written on the next save.
		/// </summary>
		public List<CustomChartsheetView> CustomViews
		{
			get
			{
				return _customSheetViews;
			}
			
		}

		public PageMargins PageMargins
		{
			get
			{
				return _pageMargins;
			}
			set
			{
				_pageMargins = value;
				NotifyPropertyChanged("PageMargins");
			}
		}

		public ChartSheetPageSetup PageSetup
		{
			get
			{
				return _pageSetup;
			}
			set
			{
				_pageSetup = value;
				NotifyPropertyChanged("PageSetup");
			}
		}

		public HeaderFooter HeaderFooter
		{
			get
			{
				return _headerFooter;
			}
			set
			{
				_headerFooter = value;
				NotifyPropertyChanged("HeaderFooter");
			}
		}

		public Drawing.Drawing Drawing
		{
			get
			{
				return _drawing;
			}
			set
			{
				_drawing = value;
				NotifyPropertyChanged("Drawing");
			}
		}
		
		public BitmapSource Background
		{
			get
			{
				return _picture;
			}
			set
			{
				_picture = value;
				NotifyPropertyChanged("Background");
			}
		}

		public ExtensionElement Extension
		{
			get
			{
				return _extLst;
			}
			set
			{
				_extLst = value;
				NotifyPropertyChanged("Extension");
			}
		}

		public VmlDrawing LegacyDrawingHF
		{
			get
			{
				return _legacyDrawingHF;
			}
			set
			{
				_legacyDrawingHF = value;
				NotifyPropertyChanged("LegacyDrawingHF");
			}
		}

		public VmlDrawing LegacyDrawing
		{
			get
			{
				return _legacyDrawing;
			}
			set
			{
				_legacyDrawing = value;
				NotifyPropertyChanged("LegacyDrawing");
			}
		}
	}
}
