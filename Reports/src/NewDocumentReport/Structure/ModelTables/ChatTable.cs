/*
 * Lays out chat records as rows of a report table, in one of two shapes. GetColumns picks a shape:
 * a compact two-column grid per chat with a capped list of messages, or a stacked card with
 * header, timing rows and a file link. GetColumns also stores the per-chat message cap in the
 * static _limit field, which the static message renderer reads later. So GetColumns must run
 * before any simple-layout rows are rendered. Every layout resolves links through
 * ReportSet.SaveLinksHelper, whose GetPath result carries the full saved path in Item2.
 */
namespace Reports.NewDocumentReport.Structure.ModelTables
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using Zalvetor.Common.Services.Infrastructure;
	using Zalvetor.Logger;
	using Common.Resources;
	using Data.Fields;
	using Data.Models;
	using Logic.Services.Reports;
	using NewDocumentReport.Columns;
	using NewDocumentReport.Elements;
	using NewDocumentReport.Elements.Collections;
	using NewDocumentReport.Elements.Content;
	using NewDocumentReport.Elements.Grids;
	using NewDocumentReport.Elements.Specialized;
	using NewDocumentReport.Elements.Strings;
	using NewDocumentReport.Elements.Strings.WordSimpleElements;
	using NewDocumentReport.Generators.Tables;
	using ReportBase;
	using ReportSet = ReportBase.ReportSet;
	using Services.Helpers;
	using Services.Logger;
	using global::Utils.Collections;
	using global::Utils.Types;
	using WPFComponents.ModelPresenter.Chat;

	[ModelTable(typeof(Chat), IsComplexTable = true)]
	internal class ChatTable : ModelTable<Chat>
	{
		#region Vars

		/// <summary>
		/// Message cap for the simple layout, where 0 means no cap. It is static and written by
		/// GetColumns, so every chat rendered afterwards, in any instance, shares the last value
		/// set.
		/// </summary>
		private static int _limit;

		/// <summary>
		/// Resolved once when the table is created; GetInnerModelsExtraction uses it to drop
		/// excluded messages.
		/// </summary>
		private readonly ExclusionManager _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;

		#endregion

		#region Functions

		/// <summary>
		/// Yields exactly three columns in order: a running counter starting at StartIndex, one
		/// chat column chosen by UseSimpleStructure, and the deleted-state column.
		/// </summary>
		public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			if (UseSimpleStructure)
			{
				// A missing report or a non-positive setting gives 0, meaning no cap. For example,
				// a setting of 20 makes GetMessagesBody show at most 20 messages per chat.
				_limit = (Report != null && Report.NumberOfMessagesPerChat > 0) ? (int)Report.NumberOfMessagesPerChat : 0;
				yield return new SimpleChatColumn(title);
			}
			else
			{
				yield return new ChatColumn(title);
			}

			// With no report, the deleted column falls back to showing the full deleted state.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
		}

		/// <summary>
		/// Chats are sorted by start time, earliest first.
		/// </summary>
		public override IEnumerable<Chat> Reorder(IEnumerable<Chat> items)
		{
			return items.OrderBy(i => i.StartTime.Value);
		}

		/// <summary>
		/// Returns the function that lists a chat's nested messages: non-excluded messages ordered
		/// by timestamp. When the per-chat setting is non-negative, Take trims the list to that
		/// many messages; a negative setting keeps them all.
		/// </summary>
		public override Func<Model, IEnumerable<Model>> GetInnerModelsExtraction()
		{
			if (Report.NumberOfMessagesPerChat >= 0)
			{
				return chat => ((Chat)chat).Messages.GetValues(true).Where(m => !_exclusionManager.IsExcluded(m)).OrderBy(i => i.TimeStamp.Value).Take((int)Report.NumberOfMessagesPerChat);
			}

			return chat => ((Chat)chat).Messages.GetValues(true).Where(m => !_exclusionManager.IsExcluded(m)).OrderBy(i => i.TimeStamp.Value);
		}

		/// <summary>
		/// Gathers every party involved across all chats, meaning participants, recipients and
		/// senders, and passes them to StructureHelper for an inferred-data warning. It returns
		/// null when no chat has content, so no warning element is emitted.
		/// </summary>
		public override IElement GetAfterHeaderElement(IEnumerable<Chat> items)
		{
			if (items != null && items.Any(i => i.HasContent))
			{
				var parties = new List<Party>();
				parties.AddRange(items.SelectMany(i => i.Participants));
				parties.AddRange(items.SelectMany(i => i.Messages.SelectMany(m => m.To)));
				parties.AddRange(items.SelectMany(i => i.Messages.Select(m => m.From.Value)));

				return StructureHelper.GetInferredWarning(parties);
			}

			return null;
		}

		#region SimpleColumns

		/// <summary>
		/// Gives the two columns of the static simple layout: a chat-info column with width 250 and
		/// a messages column.
		/// </summary>
		public static IEnumerable<ITableColumn> GetSimpleColumns()
		{
			yield return new TableColumn<Chat, IElement>(
				ResourceService.GetString("Model_Chat"), GetChatInfo, 250);

			yield return new TableColumn<Chat, IElement>(ResourceService.GetString("ChatMessages"), GetMessagesBody);
		}

		/// <summary>
		/// Builds a vertical stack of labelled facts, each followed by a blank line. Identifier,
		/// source, times and attachment count appear only when present. The participants heading
		/// and file row always appear.
		/// </summary>
		private static IElement GetChatInfo(Chat chat)
		{
			var rows = new List<IElement>();
			rows.Add(new Strong(string.Format("{0}:", ResourceService.GetString("ChatParticipants"))));
			var participantsValue = StructureHelper.GetPartiesElement(chat.Participants, true);
			if (participantsValue != null)
			{
				rows.Add(participantsValue);
			}
			rows.Add(StructureHelper.GetEmptyLine());

			if (chat.Id.HasContent)
			{
				rows.Add(new PairStringElement(ResourceService.GetString("GlobalIdentifier"), chat.Id.Value));
				rows.Add(StructureHelper.GetEmptyLine());
			}

			if (chat.Source.HasContent)
			{
				rows.Add(new PairStringElement(ResourceService.GetString("GlobalSource"), chat.Source.Value));
				rows.Add(StructureHelper.GetEmptyLine());
			}

			if (chat.StartTime.HasContent)
			{
				rows.Add(new Strong(string.Format("{0}:", ResourceService.GetString("ChatStartTime"))));
				rows.Add(new TwoLinesTimeStampElement(chat.StartTime.Value));
				rows.Add(StructureHelper.GetEmptyLine());
			}

			if (chat.LastActivity.HasContent)
			{
				rows.Add(new Strong(string.Format("{0}:", ResourceService.GetString("ChatLastActivity"))));
				rows.Add(new TwoLinesTimeStampElement(chat.LastActivity.Value));
				rows.Add(StructureHelper.GetEmptyLine());
			}

			if (chat.Messages.HasContent)
			{
				// Counts list attachments plus one for a single attachment when present. For
				// example, a message with two listed attachments and one single attachment adds 3.
				var attachments = chat.Messages.Sum(m => m.Attachments.Count + (m.Attachment.HasContent ? 1 : 0));
				rows.Add(new PairStringElement(ResourceService.GetString("ChatAttachmentCount"), attachments));
				rows.Add(StructureHelper.GetEmptyLine());
			}

			// When no saved path exists, the file row shows an empty name with an empty link
			// target.
			var path = ReportSet.SaveLinksHelper.Helper.GetPath(((Model)chat).Id);
			var fullFilePath = path != null ? path.Item2 : "";
			var fileName = string.IsNullOrEmpty(fullFilePath) ? "" : Path.GetFileName(fullFilePath);
			var fileNameValue = new PairStringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportBodyFile"), fileName) { LinkTargets = new List<string> { fullFilePath } };
			rows.Add(fileNameValue);
			return new Stack(rows.ToArray());
		}

		/// <summary>
		/// Renders each message as a group of pairs: a highlighted header line, the body, an
		/// optional status and the attachments. Groups are separated by a newline.
		/// </summary>
		private static IElement GetMessagesBody(Chat chat)
		{
			var exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;

			var all = chat.Messages.Where(m => !exclusionManager.IsExcluded(m.Id));
			// The cap never exceeds the message count. For example, with _limit 5 and 3 messages,
			// Take(3) is used; with _limit 0, all non-excluded messages are kept, in timestamp
			// order.
			var subSet = _limit == 0 ? all.OrderBy(m => m.TimeStamp) : all.OrderBy(m => m.TimeStamp).Take(Math.Min(chat.Messages.Count, _limit));
			// subSet is a deferred query, so returning early here enumerates nothing.
			if (!chat.Messages.HasContent)
			{
				return StringElement.Empty;
			}

			if (chat.Messages.Count == 0)
			{
				return StringElement.Empty;
			}

			var elements = new List<ListOfPairStringElement>();

			foreach (var message in subSet)
			{
				var rowContent = new ListOfPairStringElement();
				// The identifier is used when present, else the name; without From the sender text
				// is empty.
				var from = message.From.HasContent ? (message.From.Value.Identifier.HasContent ? message.From.Value.Identifier : message.From.Value.Name).ToString() : "";
				// Only recipients with content are used, each shown by identifier or else by name,
				// and joined with commas. With no such recipient the text is empty, and Aggregate
				// is never reached on an empty sequence.
				var to = !(message.To.HasContent && message.To.Any(party => party.HasContent)) ? "" : message.To.Where(i => i.HasContent).Select(t => t.Identifier.HasContent ? t.Identifier.ToString() : t.Name.ToString()).Aggregate((s1, s2) => s1 + "," + s2);
				// Produces text such as "10:02,  alice  ==>  bob,carol", in bold on a light gray
				// highlight.
				var messageDetails = new PairStringElement("", string.Format("{0},  {1}  ==>  {2}", message.TimeStamp, from, to)) { BoldContent = true, HighlightColor = Color.LightGray, IsHighlighted = true };
				var attachmentsValue = GetAttachmentsPair(message);
				var messageBody = new PairStringElement("", message.Body) { CaptionAsTitle = true, Size = 12 };
				PairStringElement statusPair = null;
				// A status that is unset or NotSet adds no status row.
				if (message.Status.HasContent && message.Status.Value != MessageStatus.NotSet)
				{
					statusPair = new PairStringElement(ResourceService.GetString("GlobalStatus"), Reports.Utils.EnumHelper.ToLocalizedString(message.Status.Value), message.Status);
				}

				rowContent.Add(messageDetails);
				rowContent.Add(messageBody);
				if (statusPair != null)
				{
					rowContent.Add(statusPair);
				}
				rowContent.Add(attachmentsValue);

				elements.Add(rowContent);
			}

			return new ListOfPairStringElementCollection(elements.ToArray()) { DivisionLine = "\n" };
		}

		/// <summary>
		/// Builds one pair listing attachment file names, with matching link targets at the same
		/// positions. The single Attachment comes first, then each item in Attachments. Returns
		/// null for a null message or one with no attachments.
		/// </summary>
		private static PairStringElement GetAttachmentsPair(InstantMessage message)
		{
			try
			{
				if (message == null)
				{
					return null;
				}

				if (!message.Attachment.HasContent && !message.Attachments.HasContent)
				{
					return null;
				}

				var attachmentsNames = new List<string>();
				var attachmentsTargets = new List<string>();
				if (message.Attachment.HasContent)
				{
					var path = ReportSet.SaveLinksHelper.Helper.GetPath(message.Attachment.Value.Id);
					// If no saved path is known, a localized generic attachment label is shown and
					// the link target is empty.
					var attachmentName = path != null ? Path.GetFileName(path.Item2) : ResourceService.GetString("MailMessageAttachment");
					var targetPath = path != null ? path.Item2 : "";

					attachmentsNames.Add(attachmentName);
					attachmentsTargets.Add(targetPath);
				}

				if (message.Attachments.HasContent && message.Attachments.Count() > 0)
				{
					foreach (var attachment in message.Attachments)
					{
						var path = ReportSet.SaveLinksHelper.Helper.GetPath(attachment.Id);
						var attachmentName = path != null ? Path.GetFileName(path.Item2) : ResourceService.GetString("MailMessageAttachment");
						var targetPath = path != null ? path.Item2 : "";

						attachmentsNames.Add(attachmentName);
						attachmentsTargets.Add(targetPath);
					}
				}

				return new PairStringElement("", attachmentsNames) { LinkTargets = attachmentsTargets, HideIfEmpty = true };
			}
			catch (Exception ex)
			{
				// Any failure is logged with its stack trace and turned into an empty pair that
				// hides itself, so one bad message does not stop the table.
				ServiceLog.Error(String.Format("ChatTable.GetAttachmentsPair() : {0}", ex.StackTrace));
				return new PairStringElement("", "") { HideIfEmpty = true };
			}
		}
		#endregion

		#endregion

		#region Classes

		/// <summary>
		/// Column used when UseSimpleStructure is set. Its rendering is static and does not depend
		/// on the title passed in.
		/// </summary>
		public class SimpleChatColumn : TableColumn<Chat, IElement>
		{
			#region Fields

			private static string _title;

			#endregion

			#region Functions

			/// <summary>
			/// The base gets an empty caption, the static GetValue renderer and 0 as its third
			/// argument. NoPadding removes cell padding around the grid.
			/// </summary>
			public SimpleChatColumn(string title)
			: base("", GetValue, 0)
			{
				_title = PathHelper.GetSafeFileName(title);
				if (_title.Length > 8)
				{
					_title = PathHelper.CreateShortName(_title);
				}

				NoPadding = true;
			}

			#region Main
			/// <summary>
			/// Splits a chat into two equal-width halves. The left half holds participants,
			/// identifier, source and the file row; the right half holds start time, last activity
			/// and attachment count. Each optional entry is followed by a three-unit blank line.
			/// </summary>
			private static IElement GetValue(Chat chat)
			{
				var left = new Stack(Stack.OrientationType.Vertical);
				var right = new Stack(Stack.OrientationType.Vertical);

				left.Add(new Strong(string.Format("{0}:", ResourceService.GetString("ChatParticipants"))));
				var participantsValue = StructureHelper.GetPartiesElement(chat.Participants, true);
				if (participantsValue != null)
				{
					left.Add(participantsValue);
				}
				left.Add(StructureHelper.GetEmptyLine(3));

				if (chat.Id.HasContent)
				{
					left.Add(new PairStringElement(ResourceService.GetString("GlobalIdentifier"), chat.Id.Value));
					left.Add(StructureHelper.GetEmptyLine(3));
				}

				if (chat.Source.HasContent)
				{
					left.Add(new PairStringElement(ResourceService.GetString("GlobalSource"), chat.Source.Value));
					left.Add(StructureHelper.GetEmptyLine(3));
				}

				if (chat.StartTime.HasContent)
				{
					right.Add(new PairStringElement(ResourceService.GetString("ChatStartTime"), chat.StartTime.Value));
					right.Add(StructureHelper.GetEmptyLine(3));
				}

				if (chat.LastActivity.HasContent)
				{
					right.Add(new PairStringElement(ResourceService.GetString("ChatLastActivity"), chat.LastActivity.Value));
					right.Add(StructureHelper.GetEmptyLine(3));
				}

				if (chat.Messages.HasContent)
				{
					var attachments = chat.Messages.Sum(m => m.Attachments.Count + (m.Attachment.HasContent ? 1 : 0));
					right.Add(new PairStringElement(ResourceService.GetString("ChatAttachmentCount"), attachments));
					right.Add(StructureHelper.GetEmptyLine(3));
				}

				var path = ReportSet.SaveLinksHelper.Helper.GetPath(((Model)chat).Id);
				var fullFilePath = path != null ? path.Item2 : "";
				var fileName = string.IsNullOrEmpty(fullFilePath) ? "" : Path.GetFileName(fullFilePath);
				var fileNameValue = new PairStringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportBodyFile"), fileName) { LinkTargets = new List<string> { fullFilePath } };
				left.Add(fileNameValue);

				return new Grid(new ColumnDefs(0.5, 0.5), new Row(left, right));
			}

			#endregion

			#endregion
		}

		/// <summary>
		/// Column used for the full layout. It stacks a coloured header card, a start and
		/// last-activity table, and a file-link strip.
		/// </summary>
		public class ChatColumn : TableColumn<Chat, IElement>
		{
			#region Fields

			private static string _title;

			/// <summary>
			/// HEADER_COLOR fills the header border and DARK_GRAY draws the header's bottom line
			/// and the label cells. GRAY frames the file strip.
			/// </summary>
			public static readonly Color HEADER_COLOR = Color.FromArgb(200, 209, 219);
			public static readonly Color GRAY = Color.FromArgb(224, 224, 224);
			public static readonly Color DARK_GRAY = Color.FromArgb(130, 130, 130);
			public static readonly Color LIGHT_GRAY = Color.FromArgb(192, 192, 192);
			#endregion

			#region Functions

			public ChatColumn(string title)
			: base("", GetValue, 0)
			{
				_title = PathHelper.GetSafeFileName(title);
				if (_title.Length > 8)
				{
					_title = PathHelper.CreateShortName(_title);
				}

				NoPadding = true;
			}

			#region Main
			/// <summary>
			/// The order header, info, body fixes the vertical order in the cell.
			/// </summary>
			private static IElement GetValue(Chat chat)
			{
				return new Stack(
					GetHeader(chat),
					GetInfo(chat),
					GetBody(chat)
				);
			}

			/// <summary>
			/// Wraps the header content with a top-left chat icon, 5 units of padding and a
			/// one-unit dark bottom line.
			/// </summary>
			private static IElement GetHeader(Chat chat)
			{
				return new Border(HEADER_COLOR, new IconElement(GetHeaderContent(chat),
														"chat",
														IconElement.PositionType.TopLeft))
				{
					Padding = 5,
					Bottom = new BorderInfo(DARK_GRAY, 1)
				};
			}

			/// <summary>
			/// The left half lists participants. The right half shows identifier, attachment count
			/// and, when present, the source, each as a bold label followed by its value.
			/// </summary>
			private static IElement GetHeaderContent(Chat chat)
			{
				var leftStack = new List<IElement>() { new Strong(string.Format("{0}:", ResourceService.GetString("ChatParticipants"))) };
				leftStack.Add(StructureHelper.GetPartiesElement(chat.Participants.GetValues(true), false));
				var rightStack = new List<IElement>() { new Strong(string.Format("{0}: ", ResourceService.GetString("GlobalIdentifier"))), new StringElement(chat.Id) };
				// A null count from ChatModelVM is shown as empty text.
				var attachmentValue = ChatModelVM.GetAttachmentCount(chat);
				rightStack.AddRange(new IElement[] {
					new Strong(string.Format("{0}: ", ResourceService.GetString("ChatAttachmentCount"))), new StringElement(attachmentValue == null ? "" : attachmentValue.ToString())
														  });
				if (chat.Source.HasContent)
				{
					rightStack.AddRange(new IElement[] { new Strong(string.Format("{0}: ", ResourceService.GetString("GlobalSource"))), new StringElement(chat.Source) });
				}
				var entries = new List<Row>() {
					new Row(new Stack(Stack.OrientationType.Vertical, leftStack.ToArray()), new Stack(Stack.OrientationType.Vertical, rightStack.ToArray()))
				};

				return new Grid(new ColumnDefs(0.5, 0.5),
								entries.ToArray());
			}

			/// <summary>
			/// Two rows, start time and last activity, are always emitted, even when their fields
			/// are empty.
			/// </summary>
			private static IElement GetInfo(Chat chat)
			{
				return new Border(Color.White, new Grid(new ColumnDefs(0.15, 0)) {
						GetRow(ResourceService.GetString("ChatStartTime"), chat.StartTime),
						GetRow(ResourceService.GetString("ChatLastActivity"), chat.LastActivity)
					}
				);
			}

			/// <summary>
			/// The left cell is a white, size-8 label on dark gray with a two-space indent. The
			/// right cell holds the field value.
			/// </summary>
			private static Row GetRow(string name, ISingleField content)
			{
				return new Row(new Border(DARK_GRAY, new StringElement("  " + name, Color.White) { Size = 8 }) { Margin = 1, Padding = 2 },
							   new Border(Color.Transparent, new StringElement(content)) { Padding = 2 });
			}

			/// <summary>
			/// Gives the saved path for the chat, or an empty string when none is known.
			/// </summary>
			private static string GetBodyRelatedPath(Chat chat)
			{
				var path = ReportSet.SaveLinksHelper.Helper.GetPath(((Model)chat).Id);
				return path == null ? String.Empty : path.Item2;
			}

			/// <summary>
			/// A known path becomes an external link labelled with the file name. Otherwise an
			/// empty element follows the label.
			/// </summary>
			private static IElement GetBody(Chat chat)
			{
				var path = GetBodyRelatedPath(chat);
				var link = !String.IsNullOrEmpty(path)
					? new ExternalReference(new StringElement(Path.GetFileName(path) ?? ""), path)
					: StringElement.Empty as IElement;

				return new Border(GRAY, new Stack(Stack.OrientationType.Horizontal, new Strong(string.Format("{0}: ", ResourceService.GetString("ReportsDocumentReportDocumentReportBodyFile"))), link));
			}
			#endregion

			#endregion
		}
		#endregion
	}
}
