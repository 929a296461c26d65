/*
 * Builds the report header as one bordered element showing the device icon, a localized title and
 * the device's full name. GenerateInternal wraps the result of GetHeaderElement in a blue border
 * with 20 padding. GetHeaderElement makes sure a "resources" folder exists under the report's
 * target path and writes the device icon there as a 64-pixel PNG if no such file exists yet. It
 * then reads the file back through AdjustImageWidthToHeight to get its display size. Any exception
 * while building the grid is logged and replaced by an empty string element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;

using Common.Resources;
using Services.Logger;

using Image = System.Drawing.Image;

namespace Reports.NewDocumentReport.Structure
{
	class HeaderGenerator : Generator<string>
	{
		protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
		{
		    var border = new Border(System.Drawing.Color.FromArgb(51, 113, 163), GetHeaderElement(documentReport));
		    border.Padding = 20;
			yield return border;
		}

        private IElement GetHeaderElement(StructureDocumentReport documentReport)
	    {
	        try
	        {
	            var imagePath = Path.Combine(documentReport.TargetPath, "resources");
	            var targetPath = Path.Combine(imagePath, "device.png");
	            // The folder must exist before ResizeAndSave writes device.png into it.
	            if (!Directory.Exists(imagePath))
	            {
	                Directory.CreateDirectory(imagePath);
	            }

                ////Generate device icon as .png to be compatible also with html reports
	            if (!File.Exists(targetPath))
	            {
                    BitmapUtils.ThumbCreator.ResizeAndSave<PngBitmapEncoder>(IconUtil.IconService.GetDeviceImageSource(documentReport.Set.Project.Device), targetPath, 64);
	            }

                // ImageSrc receives both this path relative to the target folder and the absolute
                // targetPath, which is the file actually read from disk.
                var relativeImagePath = Path.Combine("resources", "device.png");

	            // 64 matches the PNG size above, so a freshly written icon normally comes back at
	            // or below 64 pixels high and keeps its own size.
	            var size = AdjustImageWidthToHeight(targetPath, 64);

	            // Three columns: the white-bordered icon, an empty spacer, and the title stacked
	            // above the device name.
	            return new Grid(new ColumnDefs(0.1, 0.01, 0),
	                new Row(
	                    new Border(Color.White, new ImageSrc(relativeImagePath, targetPath, size.Width, size.Height)) { Padding = 10 },
	                    StringElement.Empty,
	                    new Stack(
	                        new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportExtractionReport"), Color.White) { Size = 22 },
	                        new StringElement(documentReport.Set.Project.DeviceFullName, Color.White)
	                    )
	                )
	            );
	        }
	        catch (Exception e)
	        {
	            // Only the stack trace is logged, not the exception message.
	            ServiceLog.Error(String.Format("HeaderGenerator: {0}", e.StackTrace));
	            return StringElement.Empty;
	        }
	    }

        /// <summary>
        /// Loads the image at the given path and returns its size, scaled down to the given height while retaining its aspect ratio.
        /// <param name="imagePath">Physical path of the image</param>
        /// <param name="height">Given height that width is to be adjusted</param>
        /// </summary>
        /// <returns>System.Drawing.Size</returns>
        private static System.Drawing.Size AdjustImageWidthToHeight(string imagePath, int height)
        {
            // Declared outside the try so that catch can still read the size and finally can
            // dispose the image.
            Image image = null;
            try
            {
                image = Image.FromFile(imagePath);
                // Images no taller than the requested height keep their size and are never
                // enlarged.
                if (image.Height <= height)
                {
                    return image.Size;
                }
                // For example, a 130×99 (height×width) image with height 64 gives 64/130 ≈ 0.4923,
                // so the width becomes (int)48.74 = 48 because the cast truncates.
                double scaleFactor = (double)height / (double)image.Height;

                return new System.Drawing.Size((int)(image.Width * scaleFactor), height);
            }
            catch (Exception)
            {
                // If loading itself failed, image is still null and the result is Size.Empty, a
                // 0×0 size.
                return image != null ? image.Size : System.Drawing.Size.Empty;
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }
    }
}
