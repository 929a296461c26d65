/*
 * Turns one hex highlight region into a popup link: the text is the region's Value or a localized
 * placeholder in angle brackets, the icon and click action come from the region's Tag, and the
 * offset and length are kept for bookmarking.
 */
using System.Drawing;
using Common.Resources;
using Components.HexView;
using Components.LinksPopup;

namespace WPFComponents.DataDisplay.Hex.HexView
{
    internal class HexDataViewInfoFrameLink : Link
    {
        internal long Offset { get; private set; }
        internal long Length { get; private set; }

        private readonly string EMPTY_NAME;

        public HexDataViewInfoFrameLink(HexControlHighlightRegion highlightRegion) : base(null)
        {
            EMPTY_NAME = "<" + ResourceService.GetString("GlobalEmpty") + ">";

            Text = highlightRegion.Value;
            if (string.IsNullOrEmpty(Text))
            {
                Text = EMPTY_NAME;             
            }
            Icon = HighlightsUtil.GetIcon(highlightRegion.Tag);

            Offset = highlightRegion.Offset;
            Length = highlightRegion.Length;

            var linkAction = HighlightsUtil.GetLinkAction(highlightRegion.Tag);
            // A Tag with no link action gives an inactive link with no click handler; otherwise
            // each click runs the action.
            if (linkAction != null)
            {
                Click += delegate(object o, System.EventArgs e)
                             {                                                
                                 linkAction();
                             };
            }
            else
            {
                Active = false;
            }
        }
    }
}
