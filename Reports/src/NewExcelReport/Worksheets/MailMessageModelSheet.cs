/*
 * Supplies static building blocks for mail-like message sheets: a list of column headers and a row
 * builder. GetMailMessageRows takes each message's cells from GetRowCells and adds the bookmark
 * note. For Email items it also adds a hyperlink to the saved message file, and then one hyperlink
 * cell per attachment, with paths from SaveLinksHelper. Because attachment cells follow the fixed
 * cells, rows can differ in length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data.Models;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase.ReportSet;
using Common.Resources;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;

namespace Reports.NewExcelReport.Worksheets
{
	[ModelTable(typeof(MailMessage))]
	public class MailMessageModelSheet
	{
		public static IEnumerable<IModelColumn> MailMessageColumns
		{
			get
			{
				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateFrom"));
				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateTo"));
				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateCC"));
				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateBCC"));
				yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
				yield return new StringColumn(ResourceService.GetString("GlobalTime"));

				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateSubject"));
				yield return new StringColumn(ResourceService.GetString("ReportTemplateStatus"));
				yield return new StringColumn(ResourceService.GetString("ReportTemplatePriority"));
				yield return new StringColumn(ResourceService.GetString("ReportTemplateFolder"));
				yield return new StringColumn(ResourceService.GetString("GlobalSource"));
				yield return new StringColumn(ResourceService.GetString("GlobalAccount"));
				yield return new BigStringColumn(ResourceService.GetString("ReportTemplateBody"));
				yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
				yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
			}
		}

		public static IEnumerable<IModelRow> GetMailMessageRows(IEnumerable<MailMessage> items, bool showFullDeletedState = false)
		{
			// A null or empty sequence produces no rows.
			if (items != null && items.Count() > 0)
			{
				// The type of the first item alone decides whether every row gets a file-link
				// cell, and only an exact Email type counts, not a subclass.
				bool isEmail = items.First().GetType() == typeof(Email);
				
				foreach (var item in items)
				{
					// The bookmark id is read from EntityBookmarkService for each message.
					var row = new ModelRow(item) { BookmarkId = EntityBookmarkService.GetBookmarkId(item) };

					row.AddCells(GetRowCells(item, showFullDeletedState));
					row.AddCell(new EntityBookmarkInfoCellValue(item));
					
					// Item2 of the tuple is the saved path: its file-name part is the display text
					// and the full path is the link target. A null tuple gives empty strings, and
					// those lead to an empty cell.
					System.Tuple<string, string> pathLinkTuple = SaveLinksHelper.Helper.GetPath(item.Id);
					string fileName = pathLinkTuple != null ? Path.GetFileName(pathLinkTuple.Item2) : "";
					string link = pathLinkTuple != null ? pathLinkTuple.Item2 : "";

					if (isEmail) row.AddCell(string.IsNullOrEmpty(fileName) ? StringCellValue.Empty : (ICellValue)new HyperlinkCellValue(fileName, link));

					if (item.Attachments.Count() > 0)
					{
						// One cell is added per attachment, hyperlinked when a saved path exists
						// and empty otherwise.
						foreach (Attachment attachment in item.Attachments)
						{
							System.Tuple<string, string> attachmentPathLinkTuple = SaveLinksHelper.Helper.GetPath(attachment.Id);
							string attahmentFileName = attachmentPathLinkTuple != null ? Path.GetFileName(attachmentPathLinkTuple.Item2) : "";
							string attahmentlink = attachmentPathLinkTuple != null ? attachmentPathLinkTuple.Item2 : "";

							row.AddCell(!string.IsNullOrEmpty(attahmentFileName) ? (ICellValue) new HyperlinkCellValue(attahmentFileName, attahmentlink) : StringCellValue.Empty);
						}
					}
					yield return row;
				}
			}
		}

		public static IEnumerable<ICellValue> GetRowCells(MailMessage item, bool showFullDeletedState = false)
		{
			// For an MMS the name cell comes first, so every later cell moves one place to the
			// right.
			var mms = item as MMS;
			if (mms != null)
			{
				yield return new StringCellValue(mms.Name);
			}
			// A missing sender still gives "{0} {1}" with empty parts, which is a single space;
			// recipient lists below are joined with a comma and no space.
			yield return new StringCellValue(string.Format("{0} {1}", item.From.HasContent ? item.From.Value.Identifier : "", item.From.HasContent ? item.From.Value.Name : ""));
			yield return new StringCellValue(string.Join(",", item.To.Select(t => string.Format("{0} {1}", t.HasContent ? t.Identifier : "", t.HasContent ? t.Name : "")).ToArray()));
			yield return new StringCellValue(string.Join(",", item.Cc.Select(cc => string.Format("{0} {1}", cc.HasContent ? cc.Identifier : "", cc.HasContent ? cc.Name : "")).ToArray()));
			yield return new StringCellValue(string.Join(",", item.Bcc.Select(bcc => string.Format("{0} {1}", bcc.HasContent ? bcc.Identifier : "", bcc.HasContent ? bcc.Name : "")).ToArray()));
			yield return new RealDateTimeCellValue(item.TimeStamp.Value);
			yield return new UtcCellValue(item.TimeStamp.Value);
			yield return new StringCellValue(item.Subject.Value);
			// Status and priority are shown as localized text, not as raw enum names.
			yield return new StringCellValue(Reports.Utils.EnumHelper.ToLocalizedString(item.Status.Value));
			yield return new StringCellValue(item.Priority.Value.ToLocalizedString());
			yield return new StringCellValue(item.Folder);
			yield return new StringCellValue(item.Source);
			// The account is filled only for Email items and is empty for others.
			yield return new StringCellValue(item is Email ? ((Email)item).Account.Value : "");
			// The body cell is given the extracted plain text of the HTML body along with the raw
			// field.
			yield return new StringCellValue(item.Body, UsersUtil.HTML.TextExtractor.Extract(item.Body.Value));
			yield return new DeletedStateCellValue(item.Deleted, showFullDeletedState);
		}
	}
}
