using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Components.HexView;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Components.Tests
{
    public class HexViewTests
    {
        private static HexViewControl NewView(int dataLength)
        {
            var view = new HexViewControl { Size = new Size(700, 300), DrawVerticalScroll = true };
            view.Data = new MemoryStream(Enumerable.Range(0, dataLength).Select(i => (byte)i).ToArray());
            return view;
        }

        private static HexControlHighlightRegion Region(int level, long offset, long length, Color background)
        {
            return new HexControlHighlightRegion(level, offset, length, background, Color.White);
        }

        private static string Describe(IEnumerable<HexControlHighlightRegion> regions)
        {
            return string.Join(" ", regions.Select(r => r.Offset + "/" + r.Level));
        }

        private static int CountPixels(HexViewControl view, Color color)
        {
            using (var bitmap = new Bitmap(view.Width, view.Height))
            {
                view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, view.Size));
                int count = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                            count++;
                return count;
            }
        }

        [Fact]
        public void Regions_AreKeptInOffsetOrderThenLevel_WhetherAddedOneByOneOrInBulk()
        {
            using (var view = NewView(4096))
            {
                view.AddHighlightRegion(Region(2, 50, 4, Color.Blue));
                view.AddHighlightRegion(Region(1, 10, 2, Color.Blue));
                view.AddHighlightRegion(Region(1, 50, 4, Color.Blue));
                view.AddHighlightRegion(Region(3, 0, 100, Color.Blue));
                Assert.Equal("0/3 10/1 50/1 50/2", Describe(view.GetHighlightsCategory(1, 2, 3)));

                // More than five regions are appended and sorted once.
                view.AddHighlightRegionRange(new[] { 900, 700, 800, 600, 500, 10 }.Select(o => Region(4, o, 1, Color.Blue)).ToList());
                Assert.Equal("0/3 10/1 10/4 50/1 50/2 500/4 600/4 700/4 800/4 900/4", Describe(view.GetHighlightsCategory(1, 2, 3, 4)));
                Assert.Equal("10/4 500/4 600/4 700/4 800/4 900/4", Describe(view.GetHighlightsCategory(4)));
            }
        }

        [Fact]
        public void VisibleRegions_AreThoseTouchingTheWindow_IncludingALongOneStartingBeforeIt()
        {
            using (var view = NewView(8192))
            {
                view.Offset = 4000;
                long start = view.VisibleDataOffset;
                long end = start + view.VisibleDataLength;
                Assert.True(start > 1000);

                view.AddHighlightRegion(Region(1, 0, start + 10, Color.Blue));   // reaches into the window
                view.AddHighlightRegion(Region(1, 20, 8, Color.Blue));           // ends long before it
                view.AddHighlightRegion(Region(1, start + 5, 4, Color.Blue));    // inside
                view.AddHighlightRegion(Region(1, end + 100, 4, Color.Blue));    // after it

                Assert.Equal("0/1 " + (start + 5) + "/1", Describe(view.GetVisibleHighlightsCategory(1)));
            }
        }

        [Fact]
        public void Clearing_RemovesWholeLevels_OrOnlyTheRegionsAtGivenOffsets()
        {
            using (var view = NewView(4096))
            {
                foreach (var offset in new[] { 10, 20, 30 })
                {
                    view.AddHighlightRegion(Region(1, offset, 2, Color.Blue));
                    view.AddHighlightRegion(Region(2, offset, 2, Color.Blue));
                }

                view.RemoveHighlightsCategoryOffsets(new long[] { 30, 10 }, 2);
                Assert.Equal("10/1 20/1 20/2 30/1", Describe(view.GetHighlightsCategory(1, 2)));

                view.ClearHighlightsCategory(1);
                Assert.Equal("20/2", Describe(view.GetHighlightsCategory(1, 2)));
            }
        }

        [Fact]
        public void Painting_GivesOverlappedBytesTheColoursOfTheLowerLevel()
        {
            using (var view = NewView(4096))
            {
                view.AddHighlightRegion(Region(5, 0, 32, Color.Red));
                var inner = Region(1, 4, 4, Color.Blue);
                view.AddHighlightRegion(inner);
                Assert.True(CountPixels(view, Color.Red) > 0);
                Assert.True(CountPixels(view, Color.Blue) > 0);

                view.ClearHighlightsCategory(1);
                view.AddHighlightRegion(Region(9, 4, 4, Color.Blue));
                Assert.True(CountPixels(view, Color.Red) > 0);
                Assert.Equal(0, CountPixels(view, Color.Blue));
            }
        }
    }
}
