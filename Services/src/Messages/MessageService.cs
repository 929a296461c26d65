using System.Windows.Forms;
using Services.Trace;

namespace Services.Messages
{
    /// <summary>
    /// Lets services below the UI ask the user. The UI answers through MessageEvent; with no
    /// handler attached (no UI) a message is traced and answered Unknown.
    /// </summary>
    public static class MessageService
    {
        public delegate MessageResponse MessageEventHandler(Message message);

        public delegate void ShowErrorDelegate(string title, string message, bool mustTerminate);

        public static event MessageEventHandler MessageEvent;

        public static event ShowErrorDelegate OnShowError;

        public static MessageResponse Show(string text)
        {
            return Show(null, text, string.Empty, MessageInput.Ok, MessageType.None, MessageInput.None);
        }

        public static MessageResponse Show(string text, string title)
        {
            return Show(null, text, title, MessageInput.Ok, MessageType.None, MessageInput.None);
        }

        public static MessageResponse ShowModal(string text, string title)
        {
            return Show(null, text, title, MessageInput.Ok, MessageType.None, MessageInput.None);
        }

        public static MessageResponse Show(string text, string title, MessageInput input, MessageType type)
        {
            return Show(null, text, title, input, type, MessageInput.None);
        }

        public static MessageResponse Show(string text, string title, MessageInput input, MessageType type, MessageInput defaultInput)
        {
            return Show(null, text, title, input, type, defaultInput);
        }

        /// <summary>
        /// The first handler's answer is returned.
        /// </summary>
        public static MessageResponse Show(IWin32Window owner, string text, string title, MessageInput input, MessageType type, MessageInput defaultInput)
        {
            var handler = MessageEvent;
            if (handler == null)
            {
                TraceService.Trace(TraceLevel.Info, "Message not shown (no UI): {0} {1}", title, text);
                return MessageResponse.Unknown;
            }

            var message = new Message
                {
                    Owner = owner,
                    Text = text,
                    Title = title,
                    Input = input,
                    Type = type,
                    DefaultInput = defaultInput
                };
            return ((MessageEventHandler)handler.GetInvocationList()[0])(message);
        }
    }
}
