using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Logic.Services.Media;

namespace WPFComponents.ValueConverters
{
    /// <summary>
    /// Template selector for data file previews.
    /// Picks the preview template by the first tag of the file.
    /// </summary>
    public class DataFilePreviewTemplateSelector : DataTemplateSelector
    {
        #region StyleSelector
        /// <summary>
        /// Search and return needed item data template.
        /// </summary>
        /// <param name="item">Target item. Usually a data file item.</param>
        /// <returns>Needed item data template.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Resource keys are the file's first tag plus ".PreviewTemplate"; with no tag, the key
            // is just ".PreviewTemplate".
            FrameworkElement element = container as FrameworkElement;
            if (item is DataFileItem dataFile && element != null)
            {
                if (element.TryFindResource($"{dataFile.Node.Tags.FirstOrDefault()}.PreviewTemplate") is DataTemplate result)
                {
                    return result;
                }
                //Default case
                return element.FindResource($"Empty.PreviewTemplate") as DataTemplate;
            }
            return base.SelectTemplate(item, container);
        }
        #endregion
    }
}
