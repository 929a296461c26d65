/*
 * Builds the popup shown over hex highlights and lets the user bookmark what it shows. Each link
 * is made from a highlight region. The link's text, icon, click action, offset and length come
 * from that region and its tag. The frame is a fading popup with a bookmark button. The button
 * creates a bookmark from the first link through the owner's work item.
 */
using System;
using System.Drawing;
using Components.HexView;
using Components.ImageButton;
using Components.LinksPopup;
using Presentation.DataDisplay.Hex.Commands;
using Presentation.Properties;
using Presentation.DataDisplay.Hex.HexView;
using Common.Resources;
using System.Windows.Forms;

namespace Presentation.DataDisplay.Hex.HexView
{
    class HexDataViewInfoFrameLink : Link
    {
        private readonly string EMPTY_NAME;

        public HexDataViewInfoFrameLink(HexControlHighlightRegion highlightRegion)
            : base(null)
        {
            // The placeholder is the localized "GlobalEmpty" text wrapped in angle brackets. It is
            // used when the region has no value.
            this.EMPTY_NAME = "<" + ResourceService.GetString("GlobalEmpty") + ">";

            this.Text = highlightRegion.Value;
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = EMPTY_NAME;
            }
            this.Icon = HighlightsUtil.GetIcon(highlightRegion.Tag);
            this.Offset = highlightRegion.Offset;
            this.Length = highlightRegion.Length;

            // When the tag has no action, the link is shown inactive rather than clickable.
            var linkAction = HighlightsUtil.GetLinkAction(highlightRegion.Tag);
            if (linkAction != null)
            {
                this.Click += (o, e) =>
                {
                    linkAction();
                };
            }
            else
            {
                this.Active = false;
            }
        }

        /// <summary>
        /// The offset and length are kept so the bookmark button can bookmark exactly this region.
        /// </summary>
        internal long Offset { get; private set; }
        internal long Length { get; private set; }

    }

    internal class HexDataViewInfoFrame : LinksPopupControl
    {
        readonly ImageButtonControl _addBookmarkButton;

        private HexDataViewContent _owner;

        public HexDataViewInfoFrame(HexDataViewContent owner)
            : base(null)
        {
            _owner = owner;

            _addBookmarkButton = new ImageButtonControl()
            {
                ImageNormal = Resources.Hex_Bookmark_Normal,
                ImageHover = Resources.Hex_Bookmark_Hover,
                ImageActive = Resources.Hex_Bookmark_Active,
                Size = new Size(17, 17),
                Top = 10
            };
            _addBookmarkButton.Click += this.OnAddBookmark;
            this.Controls.Add(_addBookmarkButton);

            // Showing starts fading at once, while hiding waits 20 ticks. Each fade step is timed
            // at 20.
            this.FadeTimerInterval = 20;
            this.ShowFadeDelayTicks = 0;
            this.HideFadeDelayTicks = 20;
            this.UseFading = true;

            this.Width = 300;

            // With the width of 300, the 17-pixel button sits at x = 220. The text area is 200
            // wide, from 300 - 100.
            _addBookmarkButton.Left = this.Width - 80;
            this.SetTextSize(new Size(this.Width - 100, 200));
        }

        /// <summary>
        /// Only the first link is bookmarked, and nothing happens when the frame has no links. The
        /// bookmark name is the link text, which can be the empty placeholder. Its description is
        /// empty.
        /// </summary>
        private void OnAddBookmark(object sender, EventArgs e)
        {
            if (this.Links.Count > 0)
            {
                var linkSelected = (HexDataViewInfoFrameLink)this.Links[0];

                // Assumes the owner's work item is a HexDataDisplayerWorkItem, since the cast
                // throws otherwise.
                var controller = (HexDataDisplayerWorkItem)this._owner.WorkItem;

                var cmd = new AddNewBookmarkCommand(controller.BookmarksViewController, controller.HexDataViewController, linkSelected.Text, string.Empty, linkSelected.Offset, linkSelected.Length);
                cmd.Run();
            }
        }
    }
}
