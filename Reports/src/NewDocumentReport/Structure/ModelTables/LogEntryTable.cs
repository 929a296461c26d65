/*
 * Lays out LogEntry records as a report table ordered newest first. Its columns, in order, are
 * counter, identifier, application, localized severity, body, two-line timestamp, source and
 * deleted state.
 */
using System.Collections.Generic;
using System.Linq;

using Common.Resources;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure;
using Reports.Utils;

using Utils.Types;

using Data.Fields;
using Data.Models;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(LogEntry))]
	internal class LogEntryTable : ModelTable<LogEntry>
	{
		#region Column related

        public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			yield return new TableColumn<LogEntry, StringElement>(
				ResourceService.GetString("GlobalIdentifier"),
				i => new StringElement(i.Identifier),
				100);

			yield return new TableColumn<LogEntry, StringElement>(
				ResourceService.GetString("DataModelsLogEntryApplication"),
				i => new StringElement(i.Application),
				130);

			// Severity is read through .Value and converted with ToLocalizedString, so the cell
			// shows the translated name.
			yield return new TableColumn<LogEntry, StringElement>(
				ResourceService.GetString("DataModelsLogEntrySeverity"),
				i => new StringElement(i.Severity.Value.ToLocalizedString()),
				100);

			yield return new TableColumn<LogEntry, StringElement>(
				ResourceService.GetString("DataModelsLogEntryBody"),
				i => new StringElement(i.Body),
				0);

			yield return new TableColumn<LogEntry, TwoLinesTimeStampElement>(
				ResourceService.GetString("GlobalTimestamp"),
				i => new TwoLinesTimeStampElement(i.TimeStamp.Value),
				120);

			yield return new TableColumn<LogEntry, StringElement>(
                ResourceService.GetString("GlobalSource"),
                i => new StringElement(i.Source),
                140,
                true);

			// As in the other tables, the full deleted state is shown when no Report is attached;
			// otherwise ShowFullDeletedState decides.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
		}

		public override IEnumerable<LogEntry> Reorder(IEnumerable<LogEntry> items)
		{
			// Sorted by TimeStamp.Value in descending order, so the latest entry gets the first
			// counter number; the ordering is deferred until enumeration.
			return items.OrderByDescending(c => c.TimeStamp.Value);
		}

		#endregion
	}
}
