/*
 * Shows requests raised by MessageService as Windows Forms message boxes and turns the clicked
 * button back into a MessageResponse. Each message is first moved to the UI thread if needed.
 * Lookup switches then map its input, type and default input to buttons, icon and default button.
 * An input with no matching button set is traced as an error and answered with Unknown instead of
 * being shown.
 */
namespace WPFComponents.Workspace
{
    using System;
    using System.Windows.Forms;
    using global::Services.Messages;
    using global::Services.Trace;

    /// <summary>
    /// Class responsible managing communication messages from local services.
    /// </summary>
    internal static class UIMessageHandler
    {
        /// <summary>
        /// Initialize message service.
        /// </summary>
        public static void Initialize()
        {
            // OnMessageEvent only receives messages raised after this subscription.
            MessageService.MessageEvent += OnMessageEvent;
        }

        private static MessageResponse OnMessageEvent(global::Services.Messages.Message message)
        {
            // Message boxes have to be shown on the UI thread, so a call from another thread
            // re-enters this handler through SafeThreadFunction and returns whatever that call
            // produces.
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction(() => OnMessageEvent(message));
            }

            var buttons = GetButtons(message.Input);
            // Int32.MaxValue is GetButtons' no-match marker. For example, MessageInput.Retry on
            // its own, which is used only as a default choice, has no button set and ends up here.
            if (buttons == (MessageBoxButtons)Int32.MaxValue)
            {
                TraceService.Trace(TraceLevel.Error, "Unsupported message input: {0}", message.Input);
                return MessageResponse.Unknown;
            }

            var icon = GetIcon(message.Type);
            // The default button depends on both the button set and the wanted default, because it
            // is chosen by position rather than by name.
            var defaultButton = GetDefaultButton(message.Input, message.DefaultInput);

            // When the message has no owner, the box is parented to the main window.
            var result = MessageBox.Show(message.Owner ?? WorkspaceManager.MainWindowWin32, 
                                         message.Text,
                                         message.Title, 
                                         buttons, 
                                         icon,
                                         defaultButton);
            return GetResponse(result);
        }

        private static MessageBoxButtons GetButtons(MessageInput input)
        {
            switch (input)
            {
                case MessageInput.OK:
                    return MessageBoxButtons.OK;
                case MessageInput.AbortRetryIgnore:
                    return MessageBoxButtons.AbortRetryIgnore;
                case MessageInput.YesNo:
                    return MessageBoxButtons.YesNo;
                case MessageInput.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                case MessageInput.OkCancel:
                    return MessageBoxButtons.OKCancel;
                case MessageInput.RetryCancel:
                    return MessageBoxButtons.RetryCancel;
            }

            // This value is not one of MessageBoxButtons' defined members, which is why the caller
            // can treat it as the marker for an unsupported input.
            return (MessageBoxButtons)Int32.MaxValue;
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
            }

            // Unlisted message types get a box with no icon instead of failing.
            return MessageBoxIcon.None;
        }

        private static MessageBoxDefaultButton GetDefaultButton(MessageInput input, MessageInput defaultInput)
        {
            // Maps the wanted default to its position in the button row, counting from Button1 on
            // the left. For example, YesNoCancel with Cancel gives Button3 and AbortRetryIgnore
            // with Retry gives Button2. OK has no case here.
            switch (input)
            {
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
                    {
                        return MessageBoxDefaultButton.Button2;
                    }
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
                case MessageInput.RetryCancel:
                    if (defaultInput == MessageInput.Cancel)
                    {
                        return MessageBoxDefaultButton.Button2;
                    }
                    break;
                case MessageInput.OkCancel:
                    if (defaultInput == MessageInput.Cancel)
                    {
                        return MessageBoxDefaultButton.Button2;
                    }
                    break;
            }

            // This covers a default that is already first (YesNoCancel with Yes), a default not in
            // the set (YesNo with Cancel), and every OK box.
            return MessageBoxDefaultButton.Button1;
        }

        /// <summary>
        /// Results with no case here, such as DialogResult.None, map to MessageResponse.Unknown.
        /// </summary>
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
                    return MessageResponse.OK;
                case DialogResult.Retry:
                    return MessageResponse.Retry;
                case DialogResult.Yes:
                    return MessageResponse.Yes;
            }

            return MessageResponse.Unknown;
        }     
   }
}
