/*
 * Wraps a TextViewer as the view content, and SetSource assigns the file item as the viewer's
 * Source, which is all Display needs.
 */
using Common.Resources;
using Infrastructure;
using Logic.Services.Media;
using WPFComponents.Core;
using WPFComponents.TextViewer;

namespace WPFComponents.DataDisplay.TextView
{
    internal class TextDisplayViewContent : AbstractViewContent<TextDisplayController>
    {
        private readonly TextViewer.TextViewer _viewer;

        public TextDisplayViewContent()
        {
            this.Title = ResourceService.GetString("ClientDataDisplayVideoDataDisplayTextView");

            _viewer = new TextViewer.TextViewer();

            Content = _viewer;
        }

        /// <summary>
        /// Overrides Initialize without calling the base, so the base's initialization does not run
        /// for this view.
        /// </summary>
        public override void Initialize()
        {
        }

        internal void SetSource(DataFileItem fileItem)
        {
            _viewer.Source = fileItem;
        }
    }
}
