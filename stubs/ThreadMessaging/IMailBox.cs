// Stand-in for ThreadMessaging, written for this project from the calls its parts make.
namespace ThreadMessaging
{
    /// <summary>
    /// A box that holds one message at a time. Setting Content waits until the box is empty and
    /// then puts the message in; reading Content waits until a message is there and takes it out.
    /// </summary>
    public interface IMailBox
    {
        object Content { get; set; }
    }
}
