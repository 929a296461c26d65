/*
 * A view model for a chat that, after base ModelVM construction, counts message attachments and
 * messages with a position. Each count is stored as null when it is zero. The Messages field is
 * wrapped in ChatInstantMessagesModelsFieldVM instead of the default field view model.
 */
using System;
using System.Linq;
using Data.Models;

namespace WPFComponents.ModelPresenter.Chat
{
    public class ChatModelVM : ModelVM
    {
        private int? _attachmentCount = null;
        private int? _locationsCount = null;

        public ChatModelVM(Model model)
            : base(model)
        {
            // Data is cast to Chat without a check, so any other Data type throws here.
            AddAdditionalFields();
        }

        private void AddAdditionalFields()
        {
	        _attachmentCount = GetAttachmentCount((Data.Models.Chat) Data);
            int locationCount = ((Data.Models.Chat)Data).Messages.Count(m=>m.Position.HasContent);
            _locationsCount = locationCount == 0 ? (int?)null : locationCount;
        }

        public static int? GetAttachmentCount(Data.Models.Chat chat)
        {
            // Each message adds one when its single Attachment has content, plus the size of its
            // Attachments list. For example, a message with both and 2 list items counts 3.
            int count = 0;
            foreach (InstantMessage message in chat.Messages)
            {
                if (message.Attachment.HasContent)
                {
                    count++;
                }
                count += message.Attachments.Count;
            }
            return count == 0 ? (int?) null : count;
        }

        /// <summary>
        /// Gives 0 instead of null, for consumers that need a plain int.
        /// </summary>
        public int AttachmentCountNoNull
        {
            get { return _attachmentCount ?? 0; }
        }

        public int? AttachmentCount
        {
            get { return _attachmentCount; }
        }

        public int? LocationsCount
        {
            get { return _locationsCount; }
        }

        #region Overrides of ModelVM

        protected override void InitializeField(string fieldName, Data.Fields.IField field)
        {
            if (fieldName == "Messages")
            {
                Fields.Add(fieldName ,new ChatInstantMessagesModelsFieldVM(fieldName, field as Data.Fields.IMultiModelField ));
            }
            else
            {
                base.InitializeField(fieldName, field);    
            }
        }

        #endregion
    }
}
