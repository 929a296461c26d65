/*
 * Builds the report table columns for Note items, in one of two layouts picked by
 * UseSimpleStructure. The simple layout has a time column and an info column; the other layout has
 * one composite column that stacks a coloured title header, a summary grid, the body text and a
 * list of attachment links. Both layouts start with a counter column and end with a deleted-state
 * column. Notes are listed newest first by creation time. Attachments are resolved by id through
 * SaveLinksHelper.Helper.GetPath, and the second item of the returned pair supplies both the link
 * target and the displayed file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Services.Logger;
using Utils.Types;
using UsersUtil.HTML;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTableAttribute(typeof(Note))]
    class NotesTable : ModelTable<Note>
    {
        /// <summary>
        /// Static, so the most recent GetColumns call on any instance sets the value that all
        /// instances share.
        /// </summary>
        private static string _reportPath;

        /// <summary>
        /// This is an iterator, so nothing here runs, including the _reportPath assignment, until
        /// the caller starts enumerating the columns.
        /// </summary>
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // Falls back to ReportPath when no Report is attached.
            _reportPath = Report == null ? ReportPath : Report.TargetPath;
            yield return new CounterColumn(StartIndex);

			if (UseSimpleStructure)
			{
				foreach (ITableColumn column in GetSimpleColumns())
				{
					yield return column;
				}
			}
			else
			{
				yield return new NoteEntryColumn(0);
			}

            // Full deleted state is shown when there is no Report, or when the Report asks for it.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
        }

		public override IEnumerable<Note> Reorder(IEnumerable<Note> items)
		{
			// Sorts by the raw creation timestamp, so the newest note comes first.
			return items.OrderByDescending(i => i.Creation.Value);
		}

		#region Other structures

		/// <summary>
		/// Uses no instance state, so the column pair can be built without a NotesTable.
		/// </summary>
		public static IEnumerable<ITableColumn> GetSimpleColumns()
		{
			// The time column gets a fixed size of 250, and the info column keeps the default
			// size.
			yield return new TableColumn<Note, IElement>(ResourceService.GetString("GlobalTime"), GetNoteTime, 250);
			yield return new TableColumn<Note, IElement>(ResourceService.GetString("GlobalNote"), GetNoteInfo);
		}

		/// <summary>
		/// A label and timestamp pair is added only for timestamps that have content. A note with
		/// only a creation time gives two elements. A note with neither time gets an empty line
		/// instead of an empty stack.
		/// </summary>
		private static IElement GetNoteTime(Note note)
		{
			var parts = new List<IElement>();
			if (note.Creation.HasContent)
			{
				parts.Add(new Strong(ResourceService.GetString("GlobalCreated") + ":"));
				parts.Add(new TwoLinesTimeStampElement(note.Creation.Value));
			}
			if (note.Modification.HasContent)
			{
				parts.Add(new Strong(ResourceService.GetString("GlobalModified") + ":"));
				parts.Add(new TwoLinesTimeStampElement(note.Modification.Value));
			}
			if (parts.Any())
			{
				return new Stack(parts.ToArray());
			}
			return StructureHelper.GetEmptyLine();
		}

		/// <summary>
		/// Skips attachments that have no content or whose path cannot be resolved. The file names
		/// and full paths go into parallel lists, so entry i of each list refers to the same
		/// attachment.
		/// </summary>
		private static ListOfPairStringElement GetNoteInfo(Note note)
		{
			var attachments = new List<string>();
			var linksTargets = new List<string>();
			foreach (Attachment att in note.Attachments)
			{
				if (att.HasContent)
				{
					Tuple<string, string> attLink = SaveLinksHelper.Helper.GetPath(att.Id);
					if (attLink != null)
					{
						linksTargets.Add(attLink.Item2);
						attachments.Add(Path.GetFileName(attLink.Item2));
					}
				}
			}
			// Rows marked HideIfEmpty drop out when empty, so only the title and body are always
			// shown. A missing body becomes "" before text extraction.
			return new ListOfPairStringElement(
				new PairStringElement(ResourceService.GetString("GlobalTitle"), note.Title), 
				new PairStringElement(ResourceService.GetString("NoteSummary"), note.Summary) { HideIfEmpty = true }, 
				new PairStringElement(ResourceService.GetString("GlobalSource"), note.Source) { HideIfEmpty = true }, 
				new PairStringElement(ResourceService.GetString("GlobalAddress"), note.Address.HasContent ? note.Address.Value.FullAddress : "", note.Address) { HideIfEmpty = true }, 
				new PairStringElement(ResourceService.GetString("ReportTemplatePosition"), note.Position) { HideIfEmpty = true }, 
				new PairStringElement(ResourceService.GetString("GlobalAttachments"), attachments) { CaptionAsTitle = true, LinkTargets = linksTargets, HideIfEmpty = true }, 
				new PairStringElement(ResourceService.GetString("GlobalBody"), TextExtractor.Extract(note.Body.HasContent ? note.Body.Value : "")) { CaptionAsTitle = true });
		}

		#endregion Other structures

		/// <summary>
		/// A single unlabelled column with no padding. Each cell holds the four parts built below,
		/// in order: header, summary, body, attachments.
		/// </summary>
		public class NoteEntryColumn : TableColumn<Note, IElement>
		{
			/// <summary>
			/// Background colour of the title header band.
			/// </summary>
			public static readonly Color HEADER_COLOR = Color.FromArgb(200, 209, 219);
			public static readonly Color GRAY = Color.FromArgb(224, 224, 224);
			public static readonly Color DARK_GRAY = Color.FromArgb(130, 130, 130);
			public static readonly Color LIGHT_GRAY = Color.FromArgb(192, 192, 192);

			public NoteEntryColumn(double size) :
				base("", GetValue, size)
			{
				this.NoPadding = true;
			}

			private static IElement GetValue(Note entry)
			{
				return new Stack(GetHeader(entry),
								 GetSummary(entry),
								 GetBody(entry),
								 GetAttachments(entry)
							   );
			}

			/// <summary>
			/// Labels form the left half and fields the right half of a two-column grid split
			/// evenly, framed in light gray.
			/// </summary>
			private static IElement GetSummary(Note note)
			{
				Stack labels = new Stack(
															 GetNamedContent(ResourceService.GetString("GlobalSummary"), note.Summary),
															 GetNamedContent(ResourceService.GetString("GlobalCreated"), note.Creation),
															 GetNamedContent(ResourceService.GetString("GlobalModified"), note.Modification)
															 );
				// The address uses ShortFormat here, while the simple layout uses FullAddress.
				// Position passes the Coordinate itself, so the Coordinate overload can add a map
				// link.
				Stack fields = new Stack(
															 GetNamedContent(ResourceService.GetString("GlobalSource"), note.Source),
															 GetNamedContent(ResourceService.GetString("GlobalAddress"), note.Address.HasContent ? note.Address.Value.ShortFormat : ""),
															 GetNamedContent(ResourceService.GetString("LocationPosition"), note.Position.Value)
															 );
				var border = new Border(LIGHT_GRAY, new Grid(new ColumnDefs(0.5, 0.5),
																		 new Row(labels, fields))) { Padding = 2 };
				return border;
			}

			private static IElement GetHeader(Note note)
			{
				// Falls back to the NotesUntitled text when the title is null or empty.
				var border = new Border(HEADER_COLOR, new IconElement(
					new StringElement(string.IsNullOrEmpty(note.Title.Value) ? ResourceService.GetString("NotesUntitled") : note.Title.Value) { Size = 11 },
					"notes-entry")) { Padding = 2 };
				return border;
			}

			/// <summary>
			/// Returns null in three cases: when the note has no attachments, when none of them
			/// resolve to a non-empty path, or when an exception is thrown. Any exception is logged
			/// and not rethrown, so one bad attachment list does not stop the report.
			/// </summary>
			private static IElement GetAttachments(Note note)
			{
				try
				{
					if (note.Attachments.Count == 0)
					{
						return null;
					}
					var list = new List<IElement>();

					foreach (var file in note.Attachments.GetValues<Attachment>(true))
					{
						if (file.HasContent)
						{
							var attLink = SaveLinksHelper.Helper.GetPath(file.Id);
							if (attLink != null && !string.IsNullOrEmpty(attLink.Item2))
							{
								var fileName = Path.GetFileName(attLink.Item2);
								var targetPath = attLink.Item2;
								// When the path yields no file name, for example a path ending in
								// a separator, the attachment's own Filename is shown instead.
								list.Add(new ExternalReference(string.IsNullOrEmpty(fileName) ? new StringElement(file.Filename.ToString()) : new StringElement(fileName), targetPath, true));
							}
						}
					}
					// The gray block has a dark top rule and a light bottom rule, which separate
					// it from the body above.
					return list.Count() <= 0 ? null : new Border(GRAY, new Stack(Stack.OrientationType.Vertical, new Strong(ResourceService.GetString("GlobalAttachments")),
												new Stack(Stack.OrientationType.Vertical, list.ToArray()))) { Padding = 5, Bottom = new BorderInfo(LIGHT_GRAY, 1), Top = new BorderInfo(DARK_GRAY, 1) };
				}
				catch (Exception ex)
				{
					// Only the stack trace is logged, behind a fixed prefix, and the exception
					// message is not included.
					ServiceLog.Error(string.Format("SingleAttachmentExtractor.Extract() : {0}", ex.StackTrace));
				}
				return null;
			}

			private static IElement GetNamedContent(string name, ISingleField content)
			{
				return new Stack(Stack.OrientationType.Horizontal,
											   new Strong(name + ": "),
											   new StringElement(content));
			}

			/// <summary>
			/// A null string becomes "", so the label still shows with an empty value.
			/// </summary>
			private static IElement GetNamedContent(string name, string content)
			{
				return new Stack(Stack.OrientationType.Horizontal,
											   new Strong(name + ": "),
											   new StringElement(content ?? ""));
			}

			/// <summary>
			/// A null coordinate gives the bold label alone, with no link.
			/// </summary>
			private static IElement GetNamedContent(string name, Coordinate content)
			{
				return content != null ? new Stack(Stack.OrientationType.Horizontal,
											   new Strong(name + ": "), LocationUtils.GetGoogleMapsLink(content)
								   ) : new Strong(name + ": ");
			}


			private static IElement GetBody(Note note)
			{
				// The body is shown as extracted plain text inside a white, padded border.
				return new Border(Color.White, new StringElement(TextExtractor.Extract(note.Body.HasContent ? note.Body.Value : "")))
				{
					Padding = 10,
				};
			}



		}

	}
}
