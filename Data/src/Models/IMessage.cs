/*
 * A common message shape: folder, status, body and timestamp fields, plus a settable deleted
 * state.
 */
using Data.Fields;
using Data.Files;
using Utils.Types;

namespace Data.Models
{
    public interface IMessage
    {
        Field<string> Folder { get; }
        Field<MessageStatus> Status { get; }
        Field<string> Body { get; }
        Field<TimeStamp> TimeStamp { get; }

        DeletedState Deleted { get; set; }
    }
}
