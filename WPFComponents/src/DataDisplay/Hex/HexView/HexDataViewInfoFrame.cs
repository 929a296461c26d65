/*
 * Hover popup for the hex view that shows links for the highlighted regions, with a bookmark
 * button. Clicking the button bookmarks the range of the first link and reaches the bookmark and
 * hex controllers through the owning view's work item.
 */
using System;
using System.Drawing;
using Common.Resources;
using Components.HexView;
using Components.ImageButton;
using Components.LinksPopup;
using WPFComponents.DataDisplay.Hex.Commands;
using WPFComponents.Properties;

namespace WPFComponents.DataDisplay.Hex.HexView
{
    internal class HexDataViewInfoFrame : LinksPopupControl
    {
        private readonly ImageButtonControl _addBookmarkButton;
        private HexDataViewContent _owner;

        public HexDataViewInfoFrame(HexDataViewContent owner) : base((System.Windows.Forms.Form)null)
        {
            _owner = owner;            
            
            _addBookmarkButton = new ImageButtonControl();
            _addBookmarkButton.ImageNormal = Resources.Hex_Bookmark_Normal;
            _addBookmarkButton.ImageHover = Resources.Hex_Bookmark_Hover;
            _addBookmarkButton.ImageActive = Resources.Hex_Bookmark_Active;
            // The button is 17 by 17 and placed 80 px in from the 300 px right edge (Left 220),
            // and the text area gets Width - 100 = 200 px of width.
            _addBookmarkButton.Size = new Size(17, 17);
            _addBookmarkButton.Top = 10;            
            _addBookmarkButton.Click += new EventHandler(OnAddBookmark);
            Controls.Add(_addBookmarkButton);

            // The popup fades in with no delay ticks and starts fading out after 20 timer ticks.
            FadeTimerInterval = 20;
            ShowFadeDelayTicks = 0;
            HideFadeDelayTicks = 20;
            UseFading = true;
            Width = 300;
            _addBookmarkButton.Left = Width - 80;            
            SetTextSize(new Size(Width - 100, 200));
        }

        private void OnAddBookmark(object sender, EventArgs e)
        {
            // An empty popup does nothing; otherwise Links[0] must be a HexDataViewInfoFrameLink
            // and the owner's work item a HexDataDisplayerWorkItem, since both direct casts throw
            // InvalidCastException otherwise; the bookmark takes the link text, an empty second
            // string and the link's offset and length.
            if (Links.Count > 0)
            {
                var link = (HexDataViewInfoFrameLink) Links[0];
                var dataItem = (HexDataDisplayerWorkItem) _owner.WorkItem;
                var cmd = new AddNewBookmarkCommand(dataItem.BookmarksViewController, dataItem.HexDataViewController, link.Text, string.Empty, link.Offset, link.Length);
                cmd.Run();
            }
        }
    }
}
