/*
 * Notification that carries the settings for a message box (icon, buttons, default result,
 * options) plus a Result property for the chosen answer.
 */
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace LorroTix.PrismExtensions.Interaction
{
    public class MessageBoxNotification : Notification
    {
        protected MessageBoxImage _image;
        protected MessageBoxButton _buttons;
        /// <summary>
        /// Nullable, so null can mean that no options were given.
        /// </summary>
        protected MessageBoxOptions? _options;
        protected MessageBoxResult _defualtResult;

        /// <summary>
        /// Only the image is required; buttons default to OK, the default result to None and
        /// options to null, while Content and Title stay unset.
        /// </summary>
        public MessageBoxNotification(MessageBoxImage image, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions? options = null)
        {
            _image = image;
            _buttons = buttons;
            _options = options;
            _defualtResult = defaultResult;
        }

        /// <summary>
        /// Runs the settings constructor first, then fills Content and Title inherited from
        /// Notification.
        /// </summary>
        public MessageBoxNotification(object content, string title, MessageBoxImage image, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions? options = null) 
            : this(image, buttons, defaultResult, options)
        {
            Content = content;
            Title = title;
        }

        public MessageBoxImage Image
        {
            get { return _image; }
            set { _image = value; }
        }
        public MessageBoxButton Buttons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }
        public MessageBoxResult DefaultResult
        {
            get { return _defualtResult; }
            set { _defualtResult = value; }
        }
        public MessageBoxOptions? Options
        {
            get { return _options; }
            set { _options = value; }
        }
        
        /// <summary>
        /// Not set anywhere in this class; it stays MessageBoxResult.None until other code assigns
        /// it.
        /// </summary>
        public MessageBoxResult Result { get; set; }
    }
}
