using System.Drawing;
using System.Windows.Forms;
using Components.CollapsibleGroupBox;
using Components.LinksPopup;
using Xunit;

namespace Components.Tests
{
    public class PopupTests
    {
        [Fact]
        public void LinksPopup_GrowsByARowPerLink_ShrinksWhenOneIsRemoved_AndStaysOnTheScreen()
        {
            using (var popup = new LinksPopupControl { Text = "Offset 0x10" })
            {
                int textOnly = popup.Height;
                var first = new Link("First");
                popup.Links.Add(first);
                int oneLink = popup.Height;
                popup.Links.Add(new Link("Second", false));
                int twoLinks = popup.Height;

                Assert.True(oneLink > textOnly);
                Assert.True(twoLinks > oneLink);

                popup.Links.Remove(first);
                Assert.Equal(oneLink, popup.Height);

                // A location past the working area is pulled back so the whole window shows.
                var area = Screen.PrimaryScreen.WorkingArea;
                popup.Location = new Point(area.Width + 500, area.Height + 500);
                Assert.Equal(new Point(area.Width - popup.Width, area.Height - popup.Height), popup.Location);
            }
        }

        [Fact]
        public void LinksPopup_ClearingTheLinksRemovesTheirRows()
        {
            using (var popup = new LinksPopupControl { Text = "Offset 0x10" })
            {
                popup.Links.Add(new Link("First"));
                int oneLink = popup.Height;
                popup.Links.Clear();
                popup.Links.Add(new Link("Second"));

                Assert.Equal(oneLink, popup.Height);
            }
        }

        [Fact]
        public void GroupBox_CollapsesToItsCaptionHidingItsChildren_AndExpandsBackToTheSizeLastPainted()
        {
            using (var box = new CollapsibleGroupBoxControl { Size = new Size(200, 120) })
            {
                var child = new Button();
                box.Controls.Add(child);
                using (var bitmap = new Bitmap(200, 120))
                    box.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 120));

                box.Collapsed = true;
                Assert.Equal(CollapsibleGroupBoxControl.COLLAPSED_HEIGHT, box.Height);
                Assert.Equal(120, box.FullHeight);
                Assert.False(child.Visible);

                box.Collapsed = false;
                Assert.Equal(new Size(200, 120), box.Size);
                Assert.True(child.Visible);
            }
        }
    }
}
