using System.Windows;

namespace WPFComponents.ExtractionData
{
    /// <summary>
    /// AutomatedNameExtension
    /// </summary>
    public class AutomatedNameExtension
    {
        // Register the attached property

        /// <summary>
        /// AutomatedNameProperty
        /// </summary>
        public static readonly DependencyProperty AutomatedNameProperty =
            DependencyProperty.RegisterAttached(@"AutomatedName",
                                                typeof (string),
                                                typeof (AutomatedNameExtension), // From
                                                new FrameworkPropertyMetadata
                                                    (string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        // Add a setter for the attached property

        /// <summary>
        /// SetAutomatedName
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetAutomatedName(UIElement element, string value)
        {
            // Sets the attached string on one element; the default is an empty string, and a
            // change requests a re-render because the metadata sets AffectsRender.
            element.SetValue(AutomatedNameProperty, value);
        }

        // Add a getter for the attached property

        /// <summary>
        /// GetAutomatedName
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetAutomatedName(UIElement element)
        {
            // The cast cannot fail for a string value, and an element that was never set returns
            // the registered default, an empty string.
            return (string)element.GetValue(AutomatedNameProperty);
        }
    }
}
