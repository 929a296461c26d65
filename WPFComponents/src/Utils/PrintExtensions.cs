using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Xps;
using Microsoft.Windows.Controls;

namespace WPFComponents.Utils
{
    public static class PrintExtensions
    {
        private static FixedDocument GetFixedDocument(FrameworkElement toPrint, PrintDialog printDialog)
        {
            // Get the selected printer's capabilites.  This will tell us how large we
            // can render onto the printer
            PrintCapabilities pc = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);

            // This sizes the visual to the size of the printable area of the page
            Size sz = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            // The imageable extent can be smaller than the printable area; pages are sliced by
            // this size, so a 2500-unit-tall element on 1000-unit pages yields three pages (0,
            // 1000, 2000).
            Size pageSize = new Size(pc.PageImageableArea.ExtentWidth, pc.PageImageableArea.ExtentHeight);

            //Create a new fixed document
            var fd = new FixedDocument { };

            //Make sure the size of the control is sized
            //to the size of what we are trying to print
            toPrint.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            // Measuring with infinite space gives the element its full natural height rather than
            // the height it has on screen, so content scrolled out of view still prints.
            toPrint.Arrange(new Rect(new Point(0, 0), toPrint.DesiredSize));

            // Figure out how many pages we should create.
            Size elementSize = toPrint.DesiredSize;
            // Each pass moves the viewbox down one page height; a zero desired height produces no
            // pages and an empty document.
            for (double i = 0; i < elementSize.Height; i += pageSize.Height)
            {
                //Create a brush that draws the visual that we are trying to print
                //This object allows us to tell it which section of the object
                //tells it only to paint that section of the visual.
                //This will ensure that when the visual spans several pages that
                //each page will draw the correct part of the visual.

                VisualBrush vb = new VisualBrush(toPrint)
                {
                    Stretch = Stretch.UniformToFill,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Top,
                    ViewboxUnits = BrushMappingMode.Absolute,
                    TileMode = TileMode.None,
                    Viewbox = new Rect(0, i, pageSize.Width, pageSize.Height)
                };

                //Create a drawing object to draw the visual brush.
                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    drawingContext.DrawRectangle(vb,
                                                 null, // Pen
                                                 new Rect(0, 0, vb.Viewbox.Width, vb.Viewbox.Height));
                }

                //Create a page with the contents drawn from the visual,
                //The size is reset to the printing margins size.
                var pageContent = new PageContent();
                // The page must be attached to its PageContent before it joins the document; the
                // page is sized to the dialog's printable area while the canvas keeps the smaller
                // imageable extent.
                var fixedPage = new FixedPage();
                ((IAddChild)pageContent).AddChild(fixedPage);
                fd.Pages.Add(pageContent);
                fixedPage.Width = sz.Width;
                fixedPage.Height = sz.Height;

                // This sets the viewable size of the virtual piece of paper
                System.Windows.Controls.Canvas canvas = new System.Windows.Controls.Canvas();
                // Offsetting by the imageable origin keeps the drawn slice inside the printer's
                // margins.
                FixedPage.SetLeft(canvas, pc.PageImageableArea.OriginWidth);
                FixedPage.SetTop(canvas, pc.PageImageableArea.OriginHeight);
                canvas.Width = pageSize.Width;
                canvas.Height = pageSize.Height;
                // The brush is used as the canvas background; the drawing visual built above is
                // not placed on the page.
                canvas.Background = vb;

                fixedPage.Children.Add(canvas);
            }

            return fd;
        }


        public static void ShowPrintPreview(FrameworkElement toPrint)
        {
            var printDlg = new PrintDialog
            {
                PageRangeSelection = PageRangeSelection.AllPages,
                UserPageRangeEnabled = true,
            };

            // No dialog is shown here, so the preview uses the default printer queue and ticket.
            var fixedDoc = GetFixedDocument(toPrint, printDlg);

            var printPreview = new System.Windows.Window();

            var viewer = new DocumentViewer { Document = fixedDoc };

            Zoom(viewer, ZoomType.Width);

            printPreview.Content = viewer;
            printPreview.ShowDialog();
        }

        public static void Print(FrameworkElement toPrint)
        {
            var printDlg = new PrintDialog
                               {
                                   PageRangeSelection = PageRangeSelection.AllPages,
                                   UserPageRangeEnabled = true,
                               };
            bool? print = printDlg.ShowDialog();

            // ShowDialog returns null or false when the user cancels; only an explicit true
            // prints.
            if (print == true)
            {
                var fixedDoc = GetFixedDocument(toPrint, printDlg);
                printDlg.PrintDocument(fixedDoc.DocumentPaginator, "");
            }
        }

        /// <summary>
        /// Shrinks columns proportionally only when their total exceeds the page: total 1200 on an
        /// 800-wide page gives factor 0.667, so a 300 column becomes 200. Narrower grids keep their
        /// widths.
        /// </summary>
        private static FrameworkElement AjustColumnWidths(FrameworkElement element, double pageWidth)
        {

            var dataGrid = element as Microsoft.Windows.Controls.DataGrid;
            if (dataGrid == null)
                return element;

            var width = dataGrid.Columns.Select(c => c.ActualWidth).Sum();
            var factor = pageWidth/width;

            // The cast throws if any column is not a DataGridTemplateBoundColumn.
            foreach (WPFGrid.DataGridTemplateBoundColumn column in dataGrid.Columns.Cast<WPFGrid.DataGridTemplateBoundColumn>())
            {

                column.Width = factor < 1 ? column.ActualWidth*factor : column.ActualWidth;
            }
            return dataGrid;
        }


        public enum ZoomType
        {
            Full,
            Width,
            Height,
            TwoWide
        }

        /// <summary>
        /// Full has no case, so the viewer keeps its current zoom for it.
        /// </summary>
        public static void Zoom(DocumentViewer viewer, ZoomType zoom)
        {
            switch (zoom)
            {
                case ZoomType.Height:
                    viewer.FitToHeight();
                    break;
                case ZoomType.Width:
                    viewer.FitToWidth();
                    break;
                case ZoomType.TwoWide:
                    viewer.FitToMaxPagesAcross(2);
                    break;
            }
        }
    }
}
