using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Logic.Services.Media;

namespace WPFComponents.ValueConverters
{
    /// <summary>
    /// Template selector for data file viewers.
    /// Picks the viewer template by the first tag of the file.
    /// </summary>
    public class DataFileViewerTemplateSelector : DataTemplateSelector
    {
        #region StyleSelector
        /// <summary>
        /// Search and return needed item data template.
        /// </summary>
        /// <param name="item">Target item. Usually a data file item.</param>
        /// <returns>Needed item data template.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (item is DataFileItem dataFile && element != null)
            {
                // With no tag, the key becomes just ".ViewerTemplate".
                string resourceKey = $"{dataFile.Node.Tags.FirstOrDefault()}.ViewerTemplate";
                if (element.TryFindResource(resourceKey) is DataTemplate result)
                {
                    return result;
                }
                //Default case
                return element.FindResource($"File.ViewerTemplate") as DataTemplate;
            }
            return base.SelectTemplate(item, container);
        }
        #endregion
    }
}
