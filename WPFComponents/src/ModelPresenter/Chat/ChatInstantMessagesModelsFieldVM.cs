/*
 * Presents the messages of a multi-model field as a list of message view models ordered by the
 * time comparer. Each message view model is given the field owner's id as a string, and the list
 * is rebuilt from scratch only when the message count changes.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Models;

namespace WPFComponents.ModelPresenter.Chat
{
    public class ChatInstantMessagesModelsFieldVM : ModelsFieldVM
    {
        public ChatInstantMessagesModelsFieldVM(string name, IMultiModelField multiField) : base(name, multiField) { }

        protected override void RefreshCollection()
        {
            var field = (IMultiModelField)Instance;

            var ownerId = field.Owner.Id.ToString();
            // Only the counts are compared, so a change that keeps the count the same (for example
            // 4 messages and 4 items) leaves the shown list as it is.
            if (field.Count == Items.Count)
            {
                return;
            }

            // The old children are disposed before clearing, because each one may still be
            // subscribed to its model.
            foreach (var child in Items)
            {
                child.Dispose();
            }
            Items.Clear();

            List<InstantMessageModelVM> children = new List<InstantMessageModelVM>();
            foreach (InstantMessage message in ((IMultiModelField)Instance).Items.Cast<InstantMessage>())
            {
                InstantMessageModelVM child = new InstantMessageModelVM(message, ownerId);
                children.Add(child);
            }

            // The list is sorted in full before any item is added, so the bound collection only
            // ever receives the children in their final order.
            children.Sort(new InstantMessageModelVMTimeComparer());

            foreach (InstantMessageModelVM child in children)
            {
                Items.Add(child);
            }
        }
    }
}
