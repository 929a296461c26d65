/*
 * Picks a DataTemplate for a conversation item from the runtime type of the ModelVM's Data. It
 * then looks up a resource keyed "Conversation{TypeName}Template" through the container. Every
 * type assignable to MailMessage shares the MailMessage template, and a missing ModelVM or Data
 * gives no template.
 */
using System;
using WPFComponents.ModelPresenter;
using System.Windows;

namespace WPFComponents.MessageConversationView
{
    public class ConversationTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object conv, DependencyObject container)
        {
            ModelVM conversation = conv as ModelVM;

            if (conversation == null)
            {
                return null;
            }

            var model = conversation.Data;

            if (model == null)
            {
                return null;
            }

            Type conversationType = model.GetType();

            // A model whose class is named SMS gives the key ConversationSMSTemplate, while any
            // MailMessage subclass gives ConversationMailMessageTemplate.
            string dataType = typeof(Data.Models.MailMessage).IsAssignableFrom(conversationType) ? typeof(Data.Models.MailMessage).Name : conversationType.Name;

            return GetTemplate(string.Format("Conversation{0}Template", dataType), container);
        }

        private DataTemplate GetTemplate(string key, DependencyObject container)
        {
            // Throws if the container is not a FrameworkElement or if FindResource cannot find the
            // key.
            FrameworkElement element = (FrameworkElement)container; 

            return (DataTemplate)element.FindResource(key);
        } 
    }
}
