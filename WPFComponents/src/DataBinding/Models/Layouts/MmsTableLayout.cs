/*
 * Builds the table layout for MMS models, and serves as the base that EmailTableLayout reuses. The
 * shared columns are held in protected instance fields, so a subclass can remove or reuse a column
 * by reference after this constructor has filled Columns. Attachments are shown per element by
 * FormatAttachments, which builds a name-and-size label and marks the cell with the "attachment"
 * image.
 */
using System;
using System.Linq;
using Data.Fields;
using Data.Models;
using Common.Resources;
using Layouts;
using Utils.Collections;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(MMS))]
	internal class MmsTableLayout : AbstractTableLayout
	{
		/// <summary>
		/// These initializers run before the constructor body, so the fields are ready when
		/// Columns.AddRange adds them. Columns and the fields hold the same instances.
		/// </summary>
		protected ColumnLayout _toColumnLayout = new ColumnLayout {Name = "To",  Type = ColumnType.Text, Caption = ResourceService.GetString("GlobalTo"), Width = 150};
		protected ColumnLayout _nameColumnLayout = new ColumnLayout {Name = "Name",  Caption = ResourceService.GetString("GlobalName"), Type = ColumnType.Text, HideIfEmpty = true};
		protected ColumnLayout _ccColumnLayout = new ColumnLayout { Name = "Cc",  Type = ColumnType.Text, Caption = ResourceService.GetString("EmailCc"), Width = 150, HideIfEmpty = true};
		protected ColumnLayout _bccColumnLayout = new ColumnLayout { Name = "Bcc",  Type = ColumnType.Text, Caption = ResourceService.GetString("EmailBcc"), Width = 150, HideIfEmpty = true};
		protected ColumnLayout _subjectColumnLayout = new ColumnLayout { Name = "Subject",  Type = ColumnType.Text, Caption = ResourceService.GetString("EmailSubject"), Width = 150};
		protected ColumnLayout _bodyColumnLayout = new ColumnLayout { Name = "Body",  Type = ColumnType.Text, Caption = ResourceService.GetString("EmailBody"), Width = 250};
		protected ColumnLayout _timeStampColumnLayout = new ColumnLayout {Name = "TimeStamp", Type = ColumnType.Text, Caption = ResourceService.GetString("GlobalTimestamp"), Width = 160};
		protected ColumnLayout _priorityColumnLayout = new ColumnLayout {Name = "Priority",  Type = ColumnType.Text, Caption = ResourceService.GetString("EmailPriority"), Width = 90};
		protected ColumnLayout _attachmentColumnLayout = new ColumnLayout { Name = "Attachments",  Type = ColumnType.Text, Caption = ResourceService.GetString("MailMessageAttachment"), SplitColumns = true, HideIfEmpty = true, ValueFormatter = FormatAttachments};

		public MmsTableLayout()
		{
			// Rows are 70 high.
			RowHeight = 70;

			// Column order is Folder, Status and From first, then the shared field columns in the
			// order listed here.
			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Folder",  Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalFolder"),  Width = 90},
				new ColumnLayout {Name = "Status",  Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalStatus"), Width = 90 },
				new ColumnLayout {Name = "From",  Type = ColumnType.Text,  Caption = ResourceService.GetString("GlobalFrom"),  Width = 150},
				_nameColumnLayout,
				_toColumnLayout,
				_ccColumnLayout,
				_bccColumnLayout,
                _subjectColumnLayout,
                _bodyColumnLayout,
				_timeStampColumnLayout,
				_priorityColumnLayout,
				_attachmentColumnLayout
			});

			// Registers the key that FormatAttachments assigns to every attachment cell it
			// formats.
			Images.AddRange(new[]
			{
				new ImageEntry {Key = "attachment", Name = "attachment"}
            });
		}

		/// <summary>
		/// Ignores the value and always writes the localized "Expand" caption.
		/// </summary>
		protected static void FormatClickButton(object value,  int multiValueIndex, ref string text, ref string imageKey)
		{
		    text = ResourceService.GetString("GlobalExpand");
		}

	    /// <summary>
	    /// Formats the attachment at multiValueIndex. A value that is not a
	    /// MultiModelField&lt;Attachment&gt;, or an index at or beyond Count, leaves text and
	    /// imagekey untouched.
	    /// </summary>
	    protected static void FormatAttachments(object value, int multiValueIndex, ref string text, ref string imagekey)
		{
			var attachments = value as MultiModelField<Attachment>;
			if ((attachments != null) && (attachments.Count > multiValueIndex))
			{
				var attachment = attachments[multiValueIndex];

				var nameInfo = attachment.Filename.HasContent ? attachment.Filename.Value : null;

				// The size is the length of Data.Source, followed by the localized word for bytes,
				// in parentheses. It is only produced when Data has content.
				var sizeInfo = attachment.Data.HasContent ? string.Format("({0} {1})", attachment.Data.Source.Length,ResourceService.GetString("GlobalBytes")) : null;

				// Empty parts are dropped before joining. A file "a.jpg" with 2048 bytes gives
				// "a.jpg (2048 …)", a nameless attachment gives only the size part, and one with
				// neither gives "".
				text = string.Join(" ", new[] {nameInfo, sizeInfo}.Where(i => !String.IsNullOrEmpty(i)).ToArray());
				// The image key is set for every attachment in range, even when its text ends up
				// empty.
				imagekey = "attachment";
			}
		}
	}
}
