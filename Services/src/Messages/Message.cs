using System.Windows.Forms;

namespace Services.Messages
{
    /// <summary>
    /// One message to show: its text and title, the answers it offers and the default one, its kind,
    /// and the window that owns it (null for the main window).
    /// </summary>
    public class Message
    {
        public IWin32Window Owner { get; set; }

        public string Text { get; set; }

        public string Title { get; set; }

        public MessageInput Input { get; set; }

        public MessageType Type { get; set; }

        public MessageInput DefaultInput { get; set; }
    }
}
