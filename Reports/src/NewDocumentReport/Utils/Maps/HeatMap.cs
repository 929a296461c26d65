/*
 * Plots coordinates on a 900×450 world map. It buckets them through BucketMappper into cells sized
 * by the resolution constants and renders each occupied cell as a 3-pixel square. The squares are
 * either margin-positioned spans in an HTML div or red rectangles drawn on a background bitmap
 * saved as PNG. Null coordinates are filtered at construction, and a failure for one bucket is
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml.Linq;
using Data.Models.LocationModels;
using ReportBase;

namespace Reports.NewDocumentReport.Utils.Maps
{
    class HeatMap
    {
        /// <summary>
        /// Constants are compile-time values, so using them here before their declarations is
        /// valid; the Size takes VERTICAL_RESOLUTION as width (longitude) and HORIZONTAL_RESOLUTION
        /// as height (latitude).
        /// </summary>
        private readonly BucketMappper _mapper = new BucketMappper(MAP_WIDTH, MAP_HEIGHT, new System.Windows.Size(VERTICAL_RESOLUTION, HORIZONTAL_RESOLUTION));
        private const int MAP_WIDTH = 900;
        private const int MAP_HEIGHT = 450;
        private const int PIXEL_SIZE = 3;
        private const double VERTICAL_RESOLUTION = 0.8333333333333334;
        private const double HORIZONTAL_RESOLUTION = 0.8333333333333334;

        public HeatMap(IEnumerable<Coordinate> locations)
        {
            _mapper.AddRange(locations.Where(l => l != null));
        }

        public XElement ToXElement()
        {
            // The container is sized to the same dimensions the buckets use for their pixel
            // positions.
            var m = new XElement("div", new XAttribute("class", "map"), new XAttribute("style", string.Format("width:{0}px;height:{1}px;", MAP_WIDTH, MAP_HEIGHT)));
            foreach (var b in _mapper)
            {
                try
                {
                    // margin-top takes the bucket's Y and margin-left its X, so each square's
                    // top-left corner sits on the bucket's pixel; the space gives the span
                    // content.
                    m.Add(new XElement("span", new XAttribute("class", "location-bucket"),
                                       new XAttribute("style",
                                                      string.Format(
                                                          "margin-top:{0}px;margin-left:{1}px;width:{2}px;height:{2}px;",
                                                          b.Y, b.X, PIXEL_SIZE)), " "));
                }
                catch (Exception)
                {
                }
            }
            return m;
        }

        public void ToBitmap(string path)
        {
            // Drawing happens on a new Bitmap built from the background resource, and both bitmap
            // and graphics are disposed after the PNG is written.
            using (var bmp = new Bitmap(ReportResource.map_bg))
                using (var gfx = Graphics.FromImage(bmp))
                {                    
                    foreach (var b in _mapper)
                    {
                        if(b == null)
                        {
                            continue;
                        }
                        try
                        {
                            // The square's top-left corner is the bucket's pixel; squares near the
                            // right or bottom edge may be clipped.
                            gfx.FillRectangle(Brushes.Red, b.X, b.Y, PIXEL_SIZE, PIXEL_SIZE);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    gfx.Save();
                    bmp.Save(path, ImageFormat.Png);
                }
        }
    }
}
