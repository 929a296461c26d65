/*
 * Builds report table columns and cell content for calendar entries, in one of two layouts.
 * GetColumns always starts with a counter column. When UseSimpleStructure is set, it adds three
 * text columns (times, entry information, event information) and a deleted-state column. Otherwise
 * it adds one borderless composite column, built by the nested CalendarEntryColumn, that stacks a
 * header, a times grid, the details text and a reminder strip for each entry. Rows are ordered
 * newest start date first, and a warning drawn from all attendees can follow the header.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;
using Utils.Types;
using Color = System.Drawing.Color;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	/// <summary>
	/// The attribute ties this table to the CalendarEntry model type. The overrides supply columns,
	/// row order and the element shown after the header.
	/// </summary>
	[ModelTable (typeof (CalendarEntry))]
	internal class CalendarEntryTable : ModelTable<CalendarEntry>
	{
		#region Generation

		/// <summary>
		/// The title argument is not read here. Column choice depends only on UseSimpleStructure,
		/// and the counter column is numbered from StartIndex.
		/// </summary>
		public override IEnumerable<ITableColumn> GetColumns (string title)
		{
			yield return new CounterColumn (StartIndex);

			if (UseSimpleStructure)
			{
				foreach (var column in GetSimpleColumns ())
				{
					yield return column;
				}
				// When no Report is attached, the deleted column falls back to showing the full
				// deleted state (true).
				yield return new DeletedColumn (Report != null ? Report.ShowFullDeletedState : true);
			}
			else
			{
				// The single composite column is created with size 0 and carries the whole entry
				// layout in one cell.
				yield return new CalendarEntryColumn (0);
			}
		}

		/// <summary>
		/// Sorts on StartDate.Value in descending order, so an entry starting later comes before an
		/// earlier one.
		/// </summary>
		public override IEnumerable<CalendarEntry> Reorder (IEnumerable<CalendarEntry> items)
		{
			return items.OrderByDescending (ce => ce.StartDate.Value);
		}

		/// <summary>
		/// Flattens the attendees of every entry into one sequence so that a single inferred-party
		/// warning covers the whole table.
		/// </summary>
		public override IElement GetAfterHeaderElement (IEnumerable<CalendarEntry> items)
		{
			return StructureHelper.GetInferredWarning (items.SelectMany (i => i.Attendees));
		}

		/// <summary>
		/// The method is public and static so the simple layout can be reused without an instance.
		/// The time column gets a fixed size of 130, while the other two use the column default.
		/// </summary>
		public static IEnumerable<ITableColumn> GetSimpleColumns ()
		{
			yield return
				new TableColumn<CalendarEntry, IElement> (ResourceService.GetString ("GlobalTime"),
				                                          GetTimeStampsPairs, 130);
			yield return new TableColumn<CalendarEntry, IElement> (ResourceService.GetString ("Model_CalendarEntry"),
											  GetCalendarEntryInformation);
			yield return new TableColumn<CalendarEntry, IElement> (ResourceService.GetString ("GlobalEventInformation"),
			                                                       GetEventInformation);

		}

		#endregion

		/// <summary>
		/// Each of the start and end dates adds a bold caption plus a two-line timestamp, but only
		/// when that field has content. For example, with only a start date the stack holds two
		/// elements. With neither date, the cell is an empty string element rather than an empty
		/// stack.
		/// </summary>
		private static IElement GetTimeStampsPairs (CalendarEntry calendar)
		{
			var elements = new List<IElement> ();
			if (calendar.StartDate.HasContent)
			{
				elements.Add (new Strong (ResourceService.GetString ("ChatStartTime") + ":"));
				elements.Add (new TwoLinesTimeStampElement (calendar.StartDate.Value));
			}
			if (calendar.EndDate.HasContent)
			{
				elements.Add (new Strong (ResourceService.GetString ("EndTime") + ":"));
				elements.Add (new TwoLinesTimeStampElement (calendar.EndDate.Value));
			}
			if (elements.Any ())
			{
				return new Stack (Stack.OrientationType.Vertical, elements.ToArray ());
			}
			return new StringElement ("");
		}

		/// <summary>
		/// The subject pair gets both the display text and the raw Subject field, so a missing
		/// subject still shows the localized placeholder. Attendees are rendered through the shared
		/// parties helper with its flag set to true. The details pair has CaptionAsTitle set, so
		/// its caption is set off as a title.
		/// </summary>
		private static IElement GetCalendarEntryInformation (CalendarEntry calendar)
		{
			string subject = GetSubject (calendar);
			var elements = new List<IElement> ()
			{
					new PairStringElement (ResourceService.GetString ("ReportTemplateSubject"), subject,
					                       calendar.Subject),
					new Strong (ResourceService.GetString ("GlobalAttendees") + ":"),
					StructureHelper.GetPartiesElement (calendar.Attendees, true),
					new PairStringElement (ResourceService.GetString ("GlobalLocation"), calendar.Location),
					new PairStringElement (ResourceService.GetString ("GlobalDetails"), calendar.Details)
						{
								CaptionAsTitle = true
						}
			};

			return new Stack (elements.ToArray ());
		}

		/// <summary>
		/// This method is shared by the simple layout and the nested column's header. It returns
		/// the localized "no subject" text when Subject has no content.
		/// </summary>
		private static string GetSubject (CalendarEntry calendar)
		{
			if (!calendar.Subject.HasContent)
			{
				return ResourceService.GetString ("ViewModelsEmailVMNoSubject");
			}
			return calendar.Subject.ToString ();
		}

		/// <summary>
		/// Unlike the time column, this method adds every row unconditionally. It reads the
		/// reminder and repeat-until values and the localized enum values directly from their
		/// fields, without checking HasContent.
		/// </summary>
		private static IElement GetEventInformation (CalendarEntry calendar)
		{
			return new Stack (
			                  Stack.OrientationType.Vertical,
			                  new PairStringElement (ResourceService.GetString ("GlobalCategory"),
			                                         calendar.Category),
			                  new Strong (ResourceService.GetString ("GlobalReminder") + ":"),
			                  new TwoLinesTimeStampElement (calendar.Reminder.Value),
			                  new PairStringElement (ResourceService.GetString ("ReportTemplatePriority"),
			                                         EnumHelper.ToLocalizedString (calendar.Priority.Value)),
			                  new PairStringElement (ResourceService.GetString ("ReportTemplateStatus"),
			                                         EnumHelper.ToLocalizedString (calendar.Status.Value)),
			                  new PairStringElement (ResourceService.GetString ("GlobalClass"),
			                                         EnumHelper.ToLocalizedString (calendar.Class.Value)),
			                  new PairStringElement (ResourceService.GetString ("GlobalRepeatDay"),
			                                         EnumHelper.ToLocalizedString (calendar.RepeatDay.Value)),
			                  new PairStringElement (ResourceService.GetString ("GlobalRepeatRule"),
			                                         EnumHelper.ToLocalizedString (calendar.RepeatRule.Value)),
			                  new PairStringElement (ResourceService.GetString ("GlobalRepeatInterval"),
			                                         calendar.RepeatInterval.ToString ()),
			                  new Strong (ResourceService.GetString ("GlobalRepeatUntil") + ":"),
			                  new TwoLinesTimeStampElement (calendar.RepeatUntil.Value));
		}

	    #region Nested type: CalendarEntryColumn

		/// <summary>
		/// Renders a whole entry as one stacked cell: the header, then the times grid, then the
		/// details, then the reminders. NoPadding is set so the coloured borders reach the cell
		/// edges.
		/// </summary>
		public class CalendarEntryColumn : TableColumn<CalendarEntry, IElement>
		{
			/// <summary>
			/// These colours are shared by the nested layout. HEADER_COLOR fills the header, GRAY
			/// frames the times grid and reminder strip, DARK_GRAY fills the label cells and draws
			/// the header's bottom line, and LIGHT_GRAY draws the lines above and below the
			/// details.
			/// </summary>
			public static readonly Color HEADER_COLOR = Color.FromArgb (200, 209, 219);
			public static readonly Color GRAY = Color.FromArgb (224, 224, 224);
			public static readonly Color DARK_GRAY = Color.FromArgb (130, 130, 130);
			public static readonly Color LIGHT_GRAY = Color.FromArgb (192, 192, 192);

			public CalendarEntryColumn (double size) : base ("", GetValue, size)
			{
				NoPadding = true;
			}

			private static IElement GetValue (CalendarEntry entry)
			{
				return new Stack (
				                  GetHeader (entry),
				                  GetTimes (entry),
				                  GetDetails (entry),
				                  GetReminders (entry)
				                  );
			}

			/// <summary>
			/// The header puts the subject text (size 11) beside the "calendar" icon. A transparent
			/// margin-3 row follows it, with badges for the deleted flag, priority, status and
			/// class. Everything sits on a padded HEADER_COLOR background with a one-unit DARK_GRAY
			/// bottom line.
			/// </summary>
			private static IElement GetHeader (CalendarEntry entry)
			{
				string subject = GetSubject (entry);
				Color color = HEADER_COLOR;

				return
						new Border (color,
						            new Stack (new IconElement (new StringElement (entry.Subject, subject) {Size = 11},
						                                        GetIcon ()),
						                       new Border (Color.Transparent,
						                                   new Stack (Stack.OrientationType.Horizontal,
						                                              GetAttribute (ResourceService.GetString ("GlobalDeleted"),
						                                                            ((Model)entry).Deleted.ToString ()),
						                                              GetAttribute (ResourceService.GetString ("ReportTemplatePriority"),
						                                                            EnumHelper.ToLocalizedString (entry.Priority.Value)),
						                                              GetAttribute (ResourceService.GetString ("ReportTemplateStatus"),
						                                                            EnumHelper.ToLocalizedString (entry.Status.Value)),
						                                              GetAttribute (ResourceService.GetString ("GlobalClass"),
						                                                            EnumHelper.ToLocalizedString (entry.Class.Value))
						                                                  )) {Margin = 3}))
						        {Padding = 5, Bottom = new BorderInfo (DARK_GRAY, 1)};
			}

			/// <summary>
			/// Formats each badge as "title: content". A null or empty content is replaced by the
			/// localized N/A text, so a status of "" renders as "Status: " followed by that text.
			/// </summary>
			private static IElement GetAttribute (string title, string content)
			{
				return new Badge (string.Format ("{0}: {1}", title,
				                                 string.IsNullOrEmpty (content)
				                                         ? ResourceService.GetString ("GlobalNA")
				                                         : content));
			}

			/// <summary>
			/// This overload turns a field into a string and passes it to the string overload,
			/// which handles the empty-content fallback.
			/// </summary>
			private static IElement GetAttribute (string title, ISingleField content)
			{
				return GetAttribute (title,
				                     content.HasContent
				                             ? ""
				                             : content.Value.ToString ());
			}

			private static string GetIcon ()
			{
				return "calendar";
			}

			/// <summary>
			/// Builds a two-column grid from ColumnDefs(0.15, 0), with one row each for the start
			/// date, end date, location and attendees.
			/// </summary>
			private static IElement GetTimes (CalendarEntry entry)
			{
				return new Border (GRAY,
				                   new Grid (new ColumnDefs (0.15, 0))
				                   {
				                             GetTimeStampRow (ResourceService.GetString ("GlobalStartDate"),
				                                              entry.StartDate.Value),
				                             GetTimeStampRow (ResourceService.GetString ("GlobalEndDate"),
				                                              entry.EndDate.Value),
				                             GetRow (ResourceService.GetString ("ReportTemplateLocation"),
				                                     entry.Location),
				                             GetAtendeesRow (ResourceService.GetString ("GlobalAttendees"),
				                                             entry.Attendees)
				                   });
			}

			/// <summary>
			/// Like the other row builders, this method puts a white size-8 label, indented by two
			/// spaces, on a DARK_GRAY cell. The attendees go in the value cell and are rendered
			/// with the parties flag set to false, unlike the true used in the simple layout.
			/// </summary>
			private static Row GetAtendeesRow (string name, IEnumerable<Party> parties)
			{
				return new Row (new Border (DARK_GRAY, new StringElement ("  " + name, Color.White) {Size = 8})
				                          {Margin = 1, Padding = 2},
				                new Border (Color.Transparent, StructureHelper.GetPartiesElement (parties, false))
				                          {Padding = 2});
			}

			private static Row GetRow (string name, ISingleField content)
			{
				return new Row (new Border (DARK_GRAY, new StringElement ("  " + name, Color.White) {Size = 8})
				                          {Margin = 1, Padding = 2},
				                new Border (Color.Transparent, new StringElement (content))
				                          {Padding = 2});
			}

			/// <summary>
			/// A null timestamp renders as an empty string, so a missing end date leaves a blank
			/// value cell rather than failing on ToString.
			/// </summary>
			private static Row GetTimeStampRow (string name, TimeStamp timestamp)
			{
				return new Row (new Border (DARK_GRAY, new StringElement ("  " + name, Color.White) {Size = 8})
				                          {Margin = 1, Padding = 2},
				                new Border (Color.Transparent,
				                            new StringElement (timestamp == null ? string.Empty : timestamp.ToString ()))
				                          {Padding = 2});
			}

			/// <summary>
			/// The Details field is added to the border's RelatedFields, which associates that
			/// field with the whole details block as well as with each line.
			/// </summary>
			private static IElement GetDetails (CalendarEntry entry)
			{
				var border = new Border (Color.White, new Stack (GetLines (entry)))
				{
					Padding = 10,
					Bottom = new BorderInfo(LIGHT_GRAY, 1),
					Top = new BorderInfo(LIGHT_GRAY, 1),
				};
				border.RelatedFields.Add (entry.Details);
				return border;
			}

			/// <summary>
			/// With no details, this method returns an empty array, giving an empty stack inside
			/// the border. Otherwise it splits only on '\n' and drops empty pieces. For example,
			/// "a\n\nb" yields two line elements, "a" and "b". Each line element keeps a reference
			/// to the Details field.
			/// </summary>
			private static IElement[] GetLines (CalendarEntry entry)
			{
				if (!entry.Details.HasContent)
				{
					return new IElement[0];
				}

				return entry.Details.Value.Split (new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries)
				            .Select (i => { return new StringElement (entry.Details, i) as IElement; }).ToArray ();
			}

			/// <summary>
			/// Renders the reminder and repeat settings as a horizontal row of badges in a GRAY
			/// border. The reminder, interval and repeat-until values are taken from the fields'
			/// ToString, while repeat day and rule use localized enum text.
			/// </summary>
			private static IElement GetReminders (CalendarEntry entry)
			{
				return new Border (GRAY,
				                   new Stack (Stack.OrientationType.Horizontal,
				                              GetAttribute (ResourceService.GetString ("GlobalReminder"),
				                                            entry.Reminder.ToString ()),
				                              GetAttribute (ResourceService.GetString ("GlobalRepeatDay"),
				                                            EnumHelper.ToLocalizedString (entry.RepeatDay.Value)),
				                              GetAttribute (ResourceService.GetString ("GlobalRepeatRule"),
				                                            EnumHelper.ToLocalizedString (entry.RepeatRule.Value)),
				                              GetAttribute (ResourceService.GetString ("GlobalRepeatInterval"),
				                                            entry.RepeatInterval.ToString ()),
				                              GetAttribute (ResourceService.GetString ("GlobalRepeatUntil"),
				                                            entry.RepeatUntil.ToString ())
				                                  ));
			}
		}

	    #endregion
    }
}
