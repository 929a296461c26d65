/*
 * A message-box notification that can also carry a details string and a flag for whether that text
 * starts expanded. ShowDetailedMessageBoxAction shows the detailed box only when Details is
 * non-empty.
 */
using System.Windows;
using LorroTix.PrismExtensions.Interaction;

namespace LorroTix.UI.Prism.Interaction
{
    public class DetailedMessageBoxNotification : MessageBoxNotification
    {
        /// <summary>
        /// Parameterless form: no content, empty title, no image and a single OK button.
        /// </summary>
        public DetailedMessageBoxNotification()
            : base(null, string.Empty, MessageBoxImage.None, MessageBoxButton.OK, MessageBoxResult.None, null)
        {
        }

        public DetailedMessageBoxNotification(MessageBoxImage image, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions? options = null)
            : base(image, buttons, defaultResult, options)
        {
            // Without details, the expander starts collapsed.
            DetailsExpanded = false;
        }

        public DetailedMessageBoxNotification(string details, MessageBoxImage image, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions? options = null)
            : base(image, buttons, defaultResult, options)
        {
            Details = details;
            // Details start expanded whenever any text is given; null or empty text leaves them
            // collapsed.
            DetailsExpanded = !string.IsNullOrEmpty(details);
        }

        public DetailedMessageBoxNotification(object content, string title, string details, MessageBoxImage image, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions? options = null)
            : base(content, title, image, buttons, defaultResult, options)
        {
            Details = details;
            DetailsExpanded = !string.IsNullOrEmpty(details);
        }

        public string Details { get; set; }

        public bool DetailsExpanded { get; set; }
    }
}
