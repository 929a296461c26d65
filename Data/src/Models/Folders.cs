/*
 * Fixed folder names kept as const strings, so they can be compared directly or used as switch
 * labels.
 */
namespace Data.Models
{
    public static class Folders
    {
        public const string Unknown = "Unknown";
        public const string Inbox = "Inbox";
        public const string Outbox = "Outbox";
        public const string Sent = "Sent";
        public const string Drafts = "Drafts";
        /// <summary>
        /// Unlike most names here, MyFolder and QuickNotes map to text with a space and a second
        /// word.
        /// </summary>
        public const string MyFolder = "My Folder";
        public const string Templates = "Templates";
        public const string QuickNotes = "Quick notes";
        public const string Archive = "Archive";
        public const string Recipients = "Recipients";
        public const string Saved = "Saved";
        public const string Blocked = "Blocked";

    }
}
