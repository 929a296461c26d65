/*
 * Holds a chartsheet's view settings and reads and writes them as a sheetView element with
 * tabSelected, zoomScale, workbookViewId and zoomToFit attributes, plus an optional extLst child.
 * Reading overwrites every property, using false for the flags and 100 for zoom when those
 * attributes are absent; workbookViewId is required. Writing passes the same defaults, so the two
 * lists must change together.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	internal class ChartsheetView :
		IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Starts at 100 to match the default used for zoomScale when reading and writing.
		/// </summary>
		private int _zoomScale = 100;
		private bool _tabSelected;
		private int _workbookViewId;
		private bool _zoomToFit;
		private ExtensionElement _extLst;

		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read( "sheetView" ) )
			{
				TabSelected = reader.GetOptionalBoolean( "tabSelected", false );
				ZoomScale = reader.GetOptionalInteger( "zoomScale", 100 );
				WorkbookViewId = reader.GetInteger( "workbookViewId" );
				ZoomToFit = reader.GetOptionalBoolean( "zoomToFit", false );
				Extension = reader.ReadOptionalElement<ExtensionElement>( "extLst" );
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write( "sheetView" ) )
			{
				writer.SetOptionalBoolean( "tabSelected", TabSelected, false );
				writer.SetOptionalInteger( "zoomScale", ZoomScale, 100);
				writer.SetInteger( "workbookViewId", WorkbookViewId );
				writer.SetOptionalBoolean( "zoomToFit", ZoomToFit, false );
				// The extension child is written after all attributes, matching where ReadXml
				// reads it.
				writer.WriteOptionalElement( Extension );
			}
		}

		public bool TabSelected
		{
			get { return _tabSelected; }
			set { _tabSelected = value; }
		}

		public int ZoomScale
		{
			get { return _zoomScale; }
			set { _zoomScale = value; }
		}

		public int WorkbookViewId
		{
			get { return _workbookViewId; }
			set { _workbookViewId = value; }
		}

		public bool ZoomToFit
		{
			get { return _zoomToFit; }
			set { _zoomToFit = value; }
		}

		public ExtensionElement Extension
		{
			get { return _extLst; }
			set { _extLst = value; }
		}

		#endregion
	}
}
