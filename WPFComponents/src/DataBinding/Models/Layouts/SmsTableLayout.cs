/*
 * Lays out SMS records in a table and turns three of their fields into display text. The
 * constructor sets a row height of 50 and adds eight columns and six image entries; the Folder,
 * Status and Parties columns are wired to the static formatters below through ValueFormatter. Each
 * formatter receives the cell value and writes its result through the ref text and image key
 * arguments, so anything it does not write keeps the value the caller passed in. PartiesFormatter
 * hands the joining to SmsVM.RolesToString, while FormatFolder and FormatStatus map known values
 * to localized strings.
 */
using System;
using System.Windows;
using Data.Fields;
using Data.Models;
using Data.Models.ContactModels;
using Layouts;
using ViewModels;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a Sms in a tableview.
    /// </summary>
    [TableLayout(typeof(SMS))]
    internal class SmsTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmsTableLayout" /> class.
        /// </summary>
        public SmsTableLayout()
        {
            // Sets the same row height as the Location layout; the Body column wraps words within
            // it.
            RowHeight = 50;
            // Name, SMSC and Source set HideIfEmpty; the other five columns do not set it.
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // Folder and Status are image columns whose text and image key come from their
                    // formatters; Parties is a text column filled by PartiesFormatter.
                    Name = "Folder", Caption = ResourceService.GetString("SMSFolder"), Type = ColumnType.Image, ValueFormatter = FormatFolder,
                    Width = 70
                },
                new ColumnLayout
                {
                    Name = "Status", Caption = ResourceService.GetString("SMSStatus"), Type = ColumnType.Image, ValueFormatter = FormatStatus,
                    Width = 50
                },
                new ColumnLayout
                {
                    Name = "Parties", Caption = ResourceService.GetString("SMSParties"), Type = ColumnType.Text, ValueFormatter = PartiesFormatter,
                    Width = 140
                },
                new ColumnLayout
                {
                    Name = "Name", Caption = ResourceService.GetString("SMSName"), Type = ColumnType.Text, HideIfEmpty = true
                },
                new ColumnLayout
                {
                    Name = "Body", Caption = ResourceService.GetString("SMSMessage"), Type = ColumnType.Text, Width = 250, WordWrap = true
                },
                new ColumnLayout
                {
                    Name = "TimeStamp", Caption = ResourceService.GetString("SMSTimeStamp"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout
                {
                    Name = "SMSC", Caption = ResourceService.GetString("SMSSMSC"), Type = ColumnType.Text, HideIfEmpty = true,
                },
                new ColumnLayout
                {
                    Name = "Source", Caption = ResourceService.GetString("GlobalSource"), Type = ColumnType.Text, HideIfEmpty = true,
                },
            });

            // Each ImageEntry pairs a key with an image name, for six keys: General, Home, Mobile,
            // Work, Fax and EmailAddress.
            Images.AddRange(new[]
            {
                new ImageEntry { Key = "General", Name = "table_general" },    
                new ImageEntry { Key = "Home", Name = "table_home" },    
                new ImageEntry { Key = "Mobile", Name = "table_mobile" },    
                new ImageEntry { Key = "Work", Name = "table_work" },    
                new ImageEntry { Key = "Fax", Name = "table_fax" },    
                new ImageEntry { Key = "EmailAddress", Name = "table_email" },    
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Formats the parties.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="multivalueindex">The multivalueindex.</param>
        /// <param name="text">The text.</param>
        /// <param name="imagekey">The image key.</param>
        private static void PartiesFormatter(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            // A null value returns at once and leaves text and imagekey as passed in.
            if (value == null)
            {
                return;
            }
            // Any other type raises an ArgumentException that names the value's runtime type.
            if (!(value is MultiModelField<Party>))
            {
                throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a MultiModelField<Party>", value.GetType().Name), "value");
            }
            // SmsVM.RolesToString builds the text from the parties with "\r\n" as the separator,
            // and imagekey is not set.
            text = SmsVM.RolesToString(((MultiModelField<Party>)value), "\r\n");
        }

        /// <summary>
        /// Formats the folder.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="multiValueIndex">The multi value index.</param>
        /// <param name="text">The text.</param>
        /// <param name="imageKey">The image key.</param>
        private static void FormatFolder(object value, int multiValueIndex, ref string text, ref string imageKey)
        {
            // The cast is direct, so a value of another type throws InvalidCastException rather
            // than the ArgumentException that PartiesFormatter raises.
            Field<string> field = (Field<string>)value;
            // Matching uses exact, case-sensitive strings; a folder name not listed here leaves
            // both text and imageKey unchanged.
            switch (field.Value)
            {
                // Only Unknown, Inbox, Outbox and Sent set an image key: Unknown maps to
                // "Unknown", Inbox to "In", and both Outbox and Sent to "Out".
                case "Unknown":
                    text = ResourceService.GetString("SMSFolderUnknown");
                    imageKey = "Unknown";
                    break;

                case "Inbox":
                    text = ResourceService.GetString("SMSFolderInbox");
                    imageKey = "In";
                    break;

                case "Outbox":
                    text = ResourceService.GetString("SMSFolderOutbox");
                    imageKey = "Out";
                    break;

                case "Sent":
                    text = ResourceService.GetString("SMSFolderSent");
                    imageKey = "Out";
                    break;

                // From this case onward only text is set, so imageKey keeps the value passed in.
                case "Drafts":
                    text = ResourceService.GetString("SMSFolderDrafts");
                    break;

                // The match needs the exact spelling and spacing, as in "My Folder" and "Quick
                // notes" with a lower-case n.
                case "My Folder":
                    text = ResourceService.GetString("SMSFolderMyFolder");
                    break;

                case "Templates":
                    text = ResourceService.GetString("SMSFolderTemplates");
                    break;

                case "Quick notes":
                    text = ResourceService.GetString("SMSFolderQuickNotes");
                    break;

                case "Archive":
                    text = ResourceService.GetString("SMSFolderArchive");
                    break;

                case "Recipients":
                    text = ResourceService.GetString("SMSFolderRecipients");
                    break;

                case "Saved":
                    text = ResourceService.GetString("SMSFolderSaved");
                    break;
            }
        }

        /// <summary>
        /// Formats the status.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="multiValueIndex">The multi value index.</param>
        /// <param name="text">The text.</param>
        /// <param name="imageKey">The image key.</param>
        private static void FormatStatus(object value, int multiValueIndex, ref string text, ref string imageKey)
        {
            // As in FormatFolder, the cast is direct and throws InvalidCastException for any other
            // type.
            Field<MessageStatus> field = (Field<MessageStatus>) value;
            // Each of the five listed MessageStatus values maps to its own localized text; any
            // other value leaves text unchanged.
            switch (field.Value)
            {
                case MessageStatus.Default:
                    // No case writes imageKey, so this method supplies only text for the Status
                    // column.
                    text = ResourceService.GetString("SMSStatusDefault");
                    break;

                case MessageStatus.Sent:
                    text = ResourceService.GetString("SMSStatusSent");
                    break;

                case MessageStatus.Unsent:
                    text = ResourceService.GetString("SMSStatusUnsent");
                    break;

                case MessageStatus.Read:
                    text = ResourceService.GetString("SMSStatusRead");
                    break;

                case MessageStatus.Unread:
                    text = ResourceService.GetString("SMSStatusUnread");
                    break;
            }
        }

        #endregion
    }
}
