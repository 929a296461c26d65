using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using WPFComponents.Utils;

namespace Presentation.Commands.Behaviors
{
    /// <summary>
    /// Representation for binding the trigger command behaviors.
    /// </summary>
    internal class ButtonBindToTriggerCommandBehavior
    {
        /// <summary>
        /// Constant representation for the trigger command.
        /// </summary>
        public static readonly DependencyProperty TriggerCommandProperty =
            DependencyProperty.RegisterAttached("TriggerCommand", typeof(ICommand), typeof(ButtonBindToTriggerCommandBehavior),
            new UIPropertyMetadata(null, TriggerCommand_Changed));

        /// <summary>
        /// Property variable for converting data.
        /// </summary>
        private static BoolToVisibilityConverter _converter;

        /// <summary>
        /// Getting the trigger command behavior.
        /// </summary>
        /// <param name="obj">Dependency of inherited class.</param>
        /// <returns>Command of the ButtonBase type.</returns>
        public static ICommand GetTriggerCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(TriggerCommandProperty);
        }

        /// <summary>
        /// Setting the trigger command behavior.
        /// </summary>
        /// <param name="obj">Dependency of inherited class.</param>
        /// <param name="value">Command value to be set.</param>
        public static void SetTriggerCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(TriggerCommandProperty, value);
        }

        /// <summary>
        /// Handles the changed event of the trigger command.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">PropertyChangedEventArgs properties.</param>
        private static void TriggerCommand_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only buttons are handled; on other elements the property is stored but has no
            // effect.
            var button = d as ButtonBase;
            if (button == null)
                return;

            var oldCommand = e.OldValue as TriggerCommand;
            if (oldCommand != null)
            {
                // Clears every binding on the button, including ones set outside this behavior,
                // before new bindings are made.
                BindingOperations.ClearAllBindings(button);
                button.Command = null;
                button.Content = null;
            }
            var command = e.NewValue as TriggerCommand;
            if (command != null)
            {
                // One converter is created on first use and shared by all buttons.
                if (_converter == null)
                {
                    _converter = new BoolToVisibilityConverter();
                }
                // Only values of type TriggerCommand are wired up; a plain ICommand leaves the
                // button unchanged.
                button.Command = command;

                // The tooltip follows the command's Header, so the command supplies the label
                // text.
                Binding binding = new Binding("Header") { Source = command };
                BindingOperations.SetBinding(button, FrameworkElement.ToolTipProperty, binding);

                // The command's IsVisible flag drives the button's visibility through the bool
                // converter.
                binding = new Binding("IsVisible") { Source = command, Converter = _converter };
                BindingOperations.SetBinding(button, UIElement.VisibilityProperty, binding);

                var glyph = new Image();
                binding = new Binding("ImageSource") { Source = command };
                BindingOperations.SetBinding(glyph, Image.SourceProperty, binding);
                // The button's content is replaced with an image bound to the command's
                // ImageSource, and any existing content is dropped.
                button.Content = glyph;
            }
        }
    }
}
