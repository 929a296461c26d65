/*
 * Builds the report table for SMS records. ItemsChecking scans the whole item set and records
 * whether any message has an SMSC value or extra time stamps. GetColumns reads those two flags to
 * decide whether to add the optional columns, so it must run after ItemsChecking. Rows are sorted
 * newest first, and parties are merged by identifier and name and marked by role. A warning
 * element built from the parties of all messages is placed after the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(SMS))]
	internal class SMSTable : ModelTable<SMS>
	{
		/// <summary>
		/// Both flags stay false until ItemsChecking sets them, so calling GetColumns first leaves
		/// out the SMSC and all-time-stamps columns.
		/// </summary>
		private bool _hasSmsc;
		private bool _hasAllTimeStamps;

		public override IEnumerable<ITableColumn> GetColumns(String title)
		{
			yield return new CounterColumn(StartIndex);
			yield return new TableColumn<SMS, IElement>(ResourceService.GetString("GlobalFolder"), s => new StringElement(s.Folder), 60, true);
			yield return new TableColumn<SMS, IElement>(ResourceService.GetString("CallLogParty"), s => UseSimpleStructure ? GetPartiesElementSimple(s.Parties) : GetPartiesElement(s.Parties), 180);
			// Time stamps with content get the two-line element; otherwise the cell shows "-" when
			// there is no value, or the value's own ToString text.
			yield return new TableColumn<SMS, IElement>(ResourceService.GetString("GlobalTime"), s => s.TimeStamp.HasContent ? (IElement)new TwoLinesTimeStampElement(s.TimeStamp.Value) : (IElement)new StringElement(s.TimeStamp.Value == null ? "-" : s.TimeStamp.Value.ToString()),120, CellAlignment.Center);
			if (_hasAllTimeStamps)
				yield return new TableColumn<SMS, IElement>(ResourceService.GetString("GlobalAllTimeStamps"), GetAllTimeStamps, 120);
			if (_hasSmsc)
				yield return new TableColumn<SMS, StringElement>(ResourceService.GetString("SMSSMSC"), s => new StringElement(s.SMSC), 80, CellAlignment.Center);
			yield return new TableColumn<SMS, StringElement>(ResourceService.GetString("SMSStatus"), s => new StringElement(Reports.Utils.EnumHelper.ToLocalizedString(s.Status.Value)), 60, CellAlignment.Center);
			yield return new TableColumn<SMS, StringElement>(ResourceService.GetString("SMSMessage"), s => new StringElement(s.Body), 0);
			// The argument is true when no report is attached or the report asks for the full
			// deleted state.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0d);
		}

		/// <summary>
		/// Emits a bold "category:" label followed by its time stamp for each entry, so two usable
		/// entries give four stacked elements.
		/// </summary>
		private static IElement GetAllTimeStamps(SMS sms)
		{
			var items = new List<IElement>();
			foreach (var entry in sms.AllTimeStamps.GetValues<TimeStampEntry>(true))
			{
				// Entries are skipped when either the entry or its inner time stamp has no
				// content, which keeps labels from appearing without a time.
				if (entry.HasContent && entry.Value.HasContent)
				{
					items.Add(new Strong(entry.Category.Value + ":"));
					items.Add(new TwoLinesTimeStampElement(entry.Value.Value));
				}
			}

			// With nothing collected the cell gets an empty string element rather than an empty
			// stack.
			return items.Any() ? new Stack(Stack.OrientationType.Vertical, items.ToArray()) : new StringElement("");
		}

		public override void ItemsChecking(IEnumerable<SMS> items)
		{
			_hasSmsc = items.Any(s => s.SMSC.HasContent);
			// A message counts only if its time stamp list has content and at least one entry.
			_hasAllTimeStamps = items.Any(s => s.AllTimeStamps.HasContent && s.AllTimeStamps.Count > 0);
		}

		public override IEnumerable<SMS> Reorder(IEnumerable<SMS> items)
		{
			// Newest messages first; ties keep their input order because LINQ ordering is stable.
			return items.OrderByDescending(i => i.TimeStamp.Value);
		}

		public static IElement GetPartiesElement(IEnumerable<Party> parties)
		{
			// Parties without content are dropped, and repeats with the same identifier and name
			// collapse into one entry. A party listed both as From and To becomes one group.
			var groups = parties.Where(m => m.HasContent).GroupBy(p => new { p.Identifier, p.Name });
			var items = new List<IElement>();
			foreach (var group in groups)
			{
				// From wins over To: a group holding both roles gets the from arrow, and a group
				// with neither gets no icon.
				var icon = group.Count(g => g.Role.Value == PartyRole.From) > 0 ? "FromArrow" :
					group.Count(g => g.Role.Value == PartyRole.To) > 0 ? "ToArrow" :
						null;

				var element = new Stack(new StringElement(group.Key.Identifier), new StringElement(group.Key.Name));
				if (icon == null)
					items.Add(element);
				else
					items.Add(new IconElement(element, icon));
			}
			return new Stack(items.ToArray());
		}

		/// <summary>
		/// Same grouping as GetPartiesElement, but the role is shown as a localized bold header
		/// above the identifier and name instead of an icon.
		/// </summary>
		private static IElement GetPartiesElementSimple(IEnumerable<Party> parties)
		{
			var groups = parties.Where(m => m.HasContent).GroupBy(p => new { p.Identifier, p.Name });
			var items = new List<IElement>();
			foreach (var group in groups)
			{
				var header = group.Count(g => g.Role.Value == PartyRole.From) > 0 ? ResourceService.GetString("GlobalFrom") :
					group.Count(g => g.Role.Value == PartyRole.To) > 0 ? ResourceService.GetString("GlobalTo") : "";

				items.Add(new Strong(header));
				items.Add(new StringElement(group.Key.Identifier));
				items.Add(new StringElement(group.Key.Name));
			}
			return new Stack(Stack.OrientationType.Vertical, items.ToArray());
		}

		public override IElement GetAfterHeaderElement(IEnumerable<SMS> items)
		{
			// All parties of all messages are flattened into one sequence for the warning.
			return StructureHelper.GetInferredWarning(items.SelectMany(i => i.Parties));
		}
	}
}
