/*
 * Turns a WPF element into a paginated FixedDocument for preview or printing. GetFixedDocument
 * lays the element out at the printer's imageable width, cuts it into page-high bands and renders
 * each band to a bitmap on its own page. ShowPrintPreview and Print both build on it, and Zoom
 * sets the preview's fit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Printing;

namespace Presentation.DataDisplay.ConversationView
{
	public static class PrintingHelper
	{
		#region PrintWithPagination
		/// <summary>
		/// Measuring with unbounded height makes the element report its full content height, and
		/// the loop then steps down one imageable-area height per page. Example: content 2500 high
		/// with a band of 1000 gives viewboxes starting at 0, 1000 and 2000, so three pages, the
		/// last covering 2000 to 3000. Zero height gives an empty document. The element is
		/// re-arranged here, so its layout changes to the page width.
		/// </summary>
		private static FixedDocument GetFixedDocument( FrameworkElement toPrint, PrintDialog printDialog )
		{
			var pc = printDialog.PrintQueue.GetPrintCapabilities( printDialog.PrintTicket );
			var pageSize = new Size( printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight );
			var window = new Size( pc.PageImageableArea.ExtentWidth, pc.PageImageableArea.ExtentHeight );
			var fixedDoc = new FixedDocument();

			toPrint.Measure( new Size( window.Width, double.PositiveInfinity ) );
			toPrint.Arrange( new Rect( new Point( 0, 0 ), new Size( window.Width, toPrint.DesiredSize.Height ) ) );
			var actualHeight = toPrint.DesiredSize;
			double scrollH = 0;

			while ( scrollH < actualHeight.Height )
			{
				var vb = new VisualBrush( toPrint )
				   {
					   Stretch = Stretch.UniformToFill,
					   AlignmentX = AlignmentX.Left,
					   AlignmentY = AlignmentY.Top,
					   ViewboxUnits = BrushMappingMode.Absolute,
					   TileMode = TileMode.None,
					   Viewbox = new Rect( 0, scrollH, toPrint.ActualWidth, window.Height )
				   };

				var dv = new DrawingVisual();
				var dc = dv.RenderOpen();

				dc.DrawRectangle( vb, null, new Rect( 0, 0, vb.Viewbox.Width, vb.Viewbox.Height ) );
				dc.Close();

				// Each band is rasterized at 96 dpi, so the pages hold a bitmap of the element
				// rather than vector content.
				var b = new RenderTargetBitmap( ( int )vb.Viewbox.Width, ( int )vb.Viewbox.Height, 96, 96, PixelFormats.Pbgra32 );
				b.Render( dv );

				var pageContent = new PageContent();
				var page = new FixedPage();
				( ( IAddChild )pageContent ).AddChild( page );
				fixedDoc.Pages.Add( pageContent );

				page.Width = pageSize.Width;
				page.Height = pageSize.Height;

				var canvas = new Canvas();
				// Offsetting the canvas by the imageable origin keeps the image inside the page's
				// printable margins.
				FixedPage.SetLeft( canvas, pc.PageImageableArea.OriginWidth );
				FixedPage.SetTop( canvas, pc.PageImageableArea.OriginHeight );
				canvas.Width = window.Width;
				canvas.Height = window.Height;

				canvas.Children.Add( new Image
				{
					Source = b
				} );

				page.Children.Add( canvas );

				scrollH += window.Height;
			}
			return fixedDoc;
		}

		/// <summary>
		/// The dialog is never shown here, so the preview uses the dialog's default queue and
		/// ticket.
		/// </summary>
		public static void ShowPrintPreview( FrameworkElement toPrint )
		{
			var printDoc = new PrintDialog
			{
				PageRangeSelection = PageRangeSelection.AllPages,
				UserPageRangeEnabled = true
			};

			var fixedDoc = GetFixedDocument( toPrint, printDoc );

			var window = new Window();
			var doc = new DocumentViewer { Document = fixedDoc };
			Zoom( doc, ZoomType.Width );
			window.Content = doc;
			window.ShowDialog();
		}

		public static void Print( FrameworkElement toPrint )
		{
			var printDoc = new PrintDialog
			{
				PageRangeSelection = PageRangeSelection.AllPages,
				UserPageRangeEnabled = true
			};

			if ( printDoc.ShowDialog() == true )
			{
				var fixedDoc = GetFixedDocument( toPrint, printDoc );
				printDoc.PrintDocument( fixedDoc.DocumentPaginator, "" );
			}
		}

		#endregion

		public enum ZoomType
		{
			Full,
			Width,
			Height,
			TwoWide
		}

		/// <summary>
		/// ZoomType.Full has no case and leaves the viewer's zoom unchanged.
		/// </summary>
		public static void Zoom( DocumentViewer viewer, ZoomType zoom )
		{
			switch ( zoom )
			{
				case ZoomType.Height:
					viewer.FitToHeight();
					break;

				case ZoomType.Width:
					viewer.FitToWidth();
					break;

				case ZoomType.TwoWide:
					viewer.FitToMaxPagesAcross( 2 );
					break;
			}
		}
	}
}
