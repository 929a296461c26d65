using System;
using System.Windows.Forms;
using Services.Messages;
using Services.Trace;

namespace Presentation.Workspace
{
    internal static class UIMessageHandler
    {
        public static void Initialize()
        {
            MessageService.MessageEvent += OnMessageEvent;
        }

        private static MessageResponse OnMessageEvent(Message message)
        {
            MessageBoxButtons buttons = GetButtons(message.Input);
            if (buttons == (MessageBoxButtons)int.MaxValue)
            {
                TraceService.Trace(TraceLevel.Error, "Unsupported message input: {0}", message.Input);
                return MessageResponse.None;
            }

            MessageBoxIcon icon = GetIcon(message.Type);
            MessageBoxDefaultButton defaultButton = GetDefaultButton(message.Input, message.DefaultInput);

            DialogResult res = MessageBox.Show(new System.Windows.Forms.Form(), message.Text, message.Title, buttons, icon,
                            defaultButton);

            return GetResponse(res);
        }

        private static MessageBoxButtons GetButtons(MessageInput input)
        {
            switch (input)
            {
                case MessageInput.Ok:
                    return MessageBoxButtons.OK;
                case MessageInput.OkCancel:
                    return MessageBoxButtons.OKCancel;
                case MessageInput.RetryCancel:
                    return MessageBoxButtons.RetryCancel;
                case MessageInput.AbortRetryIgnore:
                    return MessageBoxButtons.AbortRetryIgnore;
                case MessageInput.YesNo:
                    return MessageBoxButtons.YesNo;
                case MessageInput.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    return (MessageBoxButtons)int.MaxValue;
            }
        }

        private static MessageBoxIcon GetIcon(MessageType type)
        {
            switch (type)
            {
                case MessageType.Error:
                    return MessageBoxIcon.Error;
                case MessageType.Information:
                    return MessageBoxIcon.Information;
                case MessageType.Question:
                    return MessageBoxIcon.Question;
                case MessageType.Warning:
                    return MessageBoxIcon.Warning;
                default:
                    return MessageBoxIcon.None;
            }
        }

        private static MessageBoxDefaultButton GetDefaultButton(MessageInput input, MessageInput defaultInput)
        {
            switch (input)
            {
                case MessageInput.OkCancel:
                    if (defaultInput == MessageInput.Cancel)
                        return MessageBoxDefaultButton.Button2;
                    break;
                case MessageInput.RetryCancel:
                    if (defaultInput == MessageInput.Cancel)
                        return MessageBoxDefaultButton.Button2;
                    break;
                case MessageInput.AbortRetryIgnore:
                    switch (defaultInput)
                    {
                        case MessageInput.Retry:
                            return MessageBoxDefaultButton.Button2;
                        case MessageInput.Ignore:
                            return MessageBoxDefaultButton.Button3;
                    }
                    break;
                case MessageInput.YesNo:
                    if (defaultInput == MessageInput.No)
                        return MessageBoxDefaultButton.Button2;
                    break;
                case MessageInput.YesNoCancel:
                    switch (defaultInput)
                    {
                        case MessageInput.No:
                            return MessageBoxDefaultButton.Button2;
                        case MessageInput.Cancel:
                            return MessageBoxDefaultButton.Button3;
                    }
                    break;
            }

            return MessageBoxDefaultButton.Button1;
        }

        public static MessageResponse GetResponse(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Abort:
                    return MessageResponse.Abort;
                case DialogResult.Cancel:
                    return MessageResponse.Cancel;
                case DialogResult.Ignore:
                    return MessageResponse.Ignore;
                case DialogResult.No:
                    return MessageResponse.No;
                case DialogResult.OK:
                    return MessageResponse.Ok;
                case DialogResult.Retry:
                    return MessageResponse.Retry;
                case DialogResult.Yes:
                    return MessageResponse.Yes;
                default:
                    return MessageResponse.None;
            }
        }
    }
}
