/*
 * Picks the viewer template for a model view model by looking up a resource named after the
 * runtime type name of its Data, followed by ".ModelViewerTemplate".
 */
using System.Windows;
using System.Windows.Controls;
using Data.Models;
using WPFComponents.ModelPresenter;

namespace WPFComponents.Utils.TemplateSelectors
{
    public class ModelViewerContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            // Without a FrameworkElement container there is no resource lookup, so the base
            // selection is used.
            if (element == null)
            {
                return base.SelectTemplate(item, container);
            }

            // A non-ModelVM item, including null, or a ModelVM with null Data gets the "Empty.ViewerTemplate" resource.
            ModelVM modelVM = item as ModelVM;
            if (modelVM == null || modelVM.Data == null)
            {
                return (DataTemplate)element.TryFindResource("Empty.ViewerTemplate");
            }


            // For example, Data of type Chat looks up "Chat.ModelViewerTemplate". Only the simple
            // type name is used, so equal names in different namespaces share one template.
            string modelType = modelVM.Data.GetType().Name;
            DataTemplate template = element.TryFindResource(string.Format("{0}.ModelViewerTemplate", modelType)) as DataTemplate;
            // A missing template is only logged as a warning, and null is returned.
            if (template == null)
            {
                global::Services.Logger.ServiceLog.Warning("Missing modelVM template - {0}", modelType);
            }

            return template;
        }
    }
}
