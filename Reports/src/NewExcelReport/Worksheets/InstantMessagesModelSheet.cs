/*
 * Builds the instant-message worksheet from a report set, with one row per message, ordered oldest
 * first. HasContent does more than answer whether there is data: it also works out how many
 * attachment columns to show and stores that count in a field. GetColumns and GetRows both read
 * that count, so HasContent must run first; if it does not, the count stays 0 and no attachment
 * columns appear. Each row is padded or cut to that count so its cells stay aligned with the
 * headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
	[ModelTable(typeof(InstantMessage))]
	public class InstantMessagesModelSheet : ModelSheet<InstantMessage>
	{
		/// <summary>
		/// Number of attachment columns in the sheet; only HasContent sets it, and it is 0 until
		/// then.
		/// </summary>
		private int _attachmentsCount;

		public override Func<Set,IEnumerable<InstantMessage>> ExtractionFunction
		{
			get { return (set => set.Get<InstantMessage>()); }
		}

		public override IEnumerable<InstantMessage> DefaultOrder(IEnumerable<InstantMessage> items)
		{
			return items.OrderBy(i => i.TimeStamp.Value);
		}

		public override IEnumerable<IModelColumn> GetColumns()
		{
			yield return new BigStringColumn(ResourceService.GetString("ReportTemplateFrom"));
			yield return new BigStringColumn(ResourceService.GetString("ReportTemplateTo"));
			yield return new StringColumn(ResourceService.GetString("GlobalTitle"));
			yield return new BigStringColumn(ResourceService.GetString("ReportTemplateBody"));
			yield return new StringColumn(ResourceService.GetString("GlobalLocation"));
			yield return new StringColumn(ResourceService.GetString("ReportTemplateSourceApplication"));
			// Each timestamp takes two columns, a date and a time, and GetRows fills them with a
			// RealDateTimeCellValue followed by a UtcCellValue, so the order here must match the
			// row cells.
			yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalDate")));
			yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalTimestamp"), ResourceService.GetString("GlobalTime")));
			yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("InstantMessageDelivered"), ResourceService.GetString("GlobalDate")));
			yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("InstantMessageDelivered"), ResourceService.GetString("GlobalTime")));
			yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("SMSStatusRead"), ResourceService.GetString("GlobalDate")));
			yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("SMSStatusRead"), ResourceService.GetString("GlobalTime")));
			
			// Attachment slots are numbered from 1, so a count of 3 gives the headers "#1", "#2"
			// and "#3".
			for (int i = 1; i <= _attachmentsCount; i++)
			{
				yield return new StringColumn(string.Format("{0} #{1}", ResourceService.GetString("MailMessageAttachment"), i));
			}

			yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
			yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
		}

		public override IEnumerable<IModelRow> GetRows(Set set)
		{
			IEnumerable<InstantMessage> items = GetItemsFromSet(set);

			foreach (InstantMessage item in items)
			{
				var row = new ModelRow(item);

				// These cells must stay in the same order as the first twelve columns in
				// GetColumns.
				row.AddCells(
					new StringCellValue(item.From.HasContent ? string.Format("{0} {1}", item.From.Value.Identifier, item.From.Value.Name) : string.Empty),
					new StringCellValue(string.Join(",", item.To.Where(i => i.HasContent).Select(t => string.Format("{0} {1}", t.Identifier, t.Name)).ToArray())),
					new StringCellValue(item.Subject.Value ?? string.Empty), 
					new StringCellValue(item.Body),
					new StringCellValue(item.Position), 
					new StringCellValue(item.SourceApplication.Value ?? string.Empty),
					new RealDateTimeCellValue(item.TimeStamp.Value),
					new UtcCellValue(item.TimeStamp.Value),
					new RealDateTimeCellValue(item.DateDelivered.Value),
					new UtcCellValue(item.DateDelivered.Value),
					new RealDateTimeCellValue(item.DateRead.Value),
					new UtcCellValue(item.DateRead.Value)
				);

				// A null result means the message has no attachment cells, so every slot is filled
				// with an empty cell.
				ICellValue[] attachmentCells = ChatModelSheet.GetAttachments(item);
				if (attachmentCells == null)
				{
					for (int i = 0; i < _attachmentsCount; i++)
					{
						row.AddCell(StringCellValue.Empty);
					}
				}
				else
				{
					for (int i = 0; i < _attachmentsCount; i++)
					{
						// Cells are padded or cut to the column count: with a count of 3 and a
						// single attachment, the row gets that cell and then two empty ones, and
						// any attachment past the count is dropped.
						row.AddCell(i < attachmentCells.Count() ? attachmentCells[i] : StringCellValue.Empty);
					}
				}
				
				row.AddCells(
					new DeletedStateCellValue(item.Deleted, Report == null || Report.ShowFullDeletedState),
					new EntityBookmarkInfoCellValue(item));

				yield return row;
			}
		}

		public override bool HasContent(Set set)
		{
			bool hasData = set.HasData<InstantMessage>();

			if (hasData)
			{
				IEnumerable<InstantMessage> im = set.Get<InstantMessage>();

				// Max cannot fail on an empty sequence here, because hasData is true; for messages
				// with 2 and 0 listed attachments it gives 2.
				_attachmentsCount = im.Max(m => m.Attachments == null ? 0 : m.Attachments.Count);
				// One extra slot is added if any message has a single Attachment, no matter how
				// many messages do; in the example above the count becomes 2 + 1 = 3.
				_attachmentsCount += im.Any(m => m.Attachment.HasContent) ? 1 : 0;
			}

			return hasData;
		}

		public override string Title
		{
			get { return ResourceService.GetString("ReportTemplateInstantMessages"); }
		}
	}
}
