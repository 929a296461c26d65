/*
 * Turns a WPF element into a paged FixedDocument for printing or for an on-screen preview.
 * GetFixedDocument lays the element out at the printer's imageable width and unlimited height. It
 * then cuts the element into page-high strips from top to bottom and renders each strip to a
 * bitmap on its own FixedPage. Print shows the print dialog first and builds the document only if
 * the user confirms. ShowPrintPreview builds it from a dialog that is never shown, so it uses that
 * dialog's default queue and ticket, then opens the result in a modal DocumentViewer window fitted
 * to page width.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Markup;
using WPFComponents.Properties;

namespace WPFComponents.DataDisplay.ConversationView
{
    /// <summary>
    /// Helper class for printing conversation views
    /// </summary>
    public static class PrintingHelper
    {
        public static void ShowPrintPreview(FrameworkElement toPrint)
        {
            var printDialog = new System.Windows.Controls.PrintDialog { PageRangeSelection = PageRangeSelection.AllPages, UserPageRangeEnabled = true };

            var doc = GetFixedDocument(toPrint, printDialog);
            // Marking every mouse-down on the document as handled stops clicks from reaching the
            // page content inside the viewer.
            doc.PreviewMouseDown += OnDocumentClick;
            var appIcon = new BitmapImage(new Uri("pack://application:,,,/WPFComponents;component/Resources/Images/AppIcon.png"));
            var win = new Window { Icon = appIcon, Title = Common.Resources.ResourceService.GetString("GlobalPrintPreview") };
            var viewer = new DocumentViewer { Document = doc };
            Zoom(viewer, ZoomType.Width);
            win.Content = viewer;
            win.ShowDialog();
        }

        public static void Print(FrameworkElement toPrint)
        {
            var printDialog = new System.Windows.Controls.PrintDialog {PageRangeSelection = PageRangeSelection.AllPages, UserPageRangeEnabled = true};

            // ShowDialog returns a nullable bool, and only an explicit true prints, so cancelling
            // or closing the dialog builds no document.
            if (printDialog.ShowDialog() == true)
            {
                var doc = GetFixedDocument(toPrint, printDialog);
                printDialog.PrintDocument(doc.DocumentPaginator, "");
            }
        }

        public static void Zoom(System.Windows.Controls.DocumentViewer viewer, ZoomType zoom)
        {
            // Full leaves the viewer's current zoom unchanged, as does any value outside the enum.
            switch (zoom)
            {
                case ZoomType.Full:
                    break;
                case ZoomType.Width:
                    viewer.FitToWidth();
                    break;
                case ZoomType.Height:
                    viewer.FitToHeight();
                    break;
                case ZoomType.TwoWide:
                    viewer.FitToMaxPagesAcross(2);
                    break;
                default:
                    break;
            }
        }

        private static void OnDocumentClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private static FixedDocument GetFixedDocument(FrameworkElement toPrint, System.Windows.Controls.PrintDialog printDialog)
        {
            // PageImageableArea gives the size of the region the printer can mark and its offset
            // from the page corner, for the current ticket.
            var capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);


            Size visibleSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth,capabilities.PageImageableArea.ExtentHeight);

            FixedDocument fixedDoc = new FixedDocument();

            // Measuring with infinite height makes DesiredSize.Height the element's full content
            // height at page width. Arrange then applies that layout, which replaces the element's
            // current arrangement until its next layout pass.
            toPrint.Measure(new Size(pageSize.Width , double.PositiveInfinity));
            toPrint.Arrange(new Rect(new Point(0, 0), new Size(pageSize.Width, toPrint.DesiredSize.Height)));

            Size contentSize = toPrint.DesiredSize;

            // Each pass takes the next strip starting at viewPosY. Example: content 2500 high with
            // an imageable height of 1000 gives strips at 0, 1000 and 2000, so three pages, the
            // last one partly blank. A content height of 0 gives a document with no pages.
            double viewPosY = 0;
            while (viewPosY < contentSize.Height)
            {
                VisualBrush vb = new VisualBrush(toPrint);
                vb.Stretch = Stretch.UniformToFill;
                vb.AlignmentX = AlignmentX.Left;
                vb.AlignmentY = AlignmentY.Top;
                vb.ViewboxUnits = BrushMappingMode.Absolute;
                vb.TileMode = TileMode.None;
                // An absolute viewbox selects the strip's rectangle in the element's own
                // coordinates, and left/top alignment keeps it anchored at the top-left corner.
                vb.Viewbox = new Rect(0.0, viewPosY, toPrint.ActualWidth, pageSize.Height);
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dc = dv.RenderOpen();
                dc.DrawRectangle(vb, null, new Rect(0, 0, vb.Viewbox.Width, vb.Viewbox.Height));
                dc.Close();

                Rect viewer = vb.Viewbox;
                // The bitmap takes the strip's size in device-independent units, truncated to
                // whole pixels.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)viewer.Width, (int)vb.Viewbox.Height, 96, 96, PixelFormats.Pbgra32); // 96是截图的分辨率
                bmp.Render(dv);

                PageContent pageContent = new PageContent();
                FixedPage page = new FixedPage();
                ((IAddChild)pageContent).AddChild(page);
                fixedDoc.Pages.Add(pageContent);

                // The page spans the dialog's full printable area, while the canvas is offset by
                // the imageable origin so the strip lands inside the region the printer can mark.
                page.Width = visibleSize.Width;
                page.Height = visibleSize.Height;
                Canvas canvas = new Canvas();
                FixedPage.SetLeft(canvas, capabilities.PageImageableArea.OriginWidth);
                FixedPage.SetTop(canvas, capabilities.PageImageableArea.OriginHeight);
                canvas.Width = pageSize.Width;
                canvas.Height = pageSize.Height;
                canvas.Children.Add(new System.Windows.Controls.Image
                {
                    Source = bmp
                });
                page.Children.Add(canvas);
                viewPosY += pageSize.Height;
            }

            return fixedDoc;
        }

        public enum ZoomType
        {
            Full,
            Width,
            Height,
            TwoWide

        }
    }
}
