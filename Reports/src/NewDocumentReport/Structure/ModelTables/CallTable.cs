/*
 * Builds the report table for Call records. GetColumns yields the column definitions in display
 * order, each mapping one call to a cell element, and Reorder sorts the rows.
 * GetAfterHeaderElement may add a warning built from every call's parties. UseSimpleStructure
 * chooses between the two parties-cell builders: a flat vertical list with bold role labels, or a
 * nested stack per party with role icons from GetPartyRoleIconName.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Data.Models;
using Data.Models.TelephonyModels;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(Call))]
	class CallTable : ModelTable<Call>
	{
		public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("CallLogType"),
				s =>
					new StringElement(s.Type.Value.ToLocalizedString())
				, 75, true);

			yield return new TableColumn<Call, IElement>(ResourceService.GetString("SMSParties"),
				s =>
					UseSimpleStructure ? GetCallPartiesSimpleElement(s) : GetCallPartiesElement(s)
				, 160);

			yield return new TableColumn<Call, IElement>(ResourceService.GetString("GlobalTimestamp"), s =>
			{
				// A timestamp without content gives an empty cell, so TimeStamp.Value is only
				// passed on when content is present.
				if (!s.TimeStamp.HasContent)
				{
					return new StringElement("");
				}
				else
				{
					return new TwoLinesTimeStampElement(s.TimeStamp.Value);
				}
			}, 120, CellAlignment.Center);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("CallLogDuration"),
				s => new StringElement(s.Duration.Value == null ? "-" : s.Duration.Value.ToString()),
				65, CellAlignment.Center);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("CallLogCountryCode"),
				s => new StringElement(s.CountryCode), 65);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("CallLogNetworkCode"),
				s => new StringElement(s.NetworkCode), 65);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("NetworkName"),
				s => new StringElement(s.NetworkName), 65);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("GlobalVideoCall"),
				s => new StringElement(s.VideoCall.Value ? ResourceService.GetString("GlobalYes") : ""), 65, CellAlignment.Center);

			yield return new TableColumn<Call, StringElement>(ResourceService.GetString("GlobalSource"),
				s => new StringElement(s.Source));

			// With no Report attached, the column falls back to showing the full deleted state.
			bool showFullDeletedState = Report == null || Report.ShowFullDeletedState;
            yield return new DeletedColumn(showFullDeletedState, 55);
		}

		public override IEnumerable<Call> Reorder(IEnumerable<Call> items)
		{
			// Calls are sorted by timestamp in descending order, so the latest call is listed
			// first.
			return items.OrderByDescending(c => c.TimeStamp.Value);
		}

		private static IElement GetCallPartiesSimpleElement(Call call)
		{
			if (call.Parties == null)
			{
				// A null Parties list returns StringElement.Empty, while a list holding only null
				// entries returns a new empty StringElement.
				return StringElement.Empty;
			}

			var parties = call.Parties.Where(p => p != null);
			if (!parties.Any())
			{
				return new StringElement("");
			}

			// The labels are localized once before the loop and reused for every party.
			string fromString = PartyRole.From.ToLocalizedString() + ":";
			string toString = PartyRole.To.ToLocalizedString() + ":";
			string otherRoleString = PartyRole.Other.ToLocalizedString() + ":";

			var list = new List<IElement>();
			foreach (Party party in parties)
			{
				// Any role that is neither Other nor From gets the To label.
				if (party.Role.Value != PartyRole.Other)
				{
					list.Add(new Strong(party.Role.Value == PartyRole.From ? fromString : toString));
				}
				else
				{
					list.Add(new Strong(otherRoleString));
				}
				if (party.Identifier.HasContent)
				{
					list.Add(new StringElement(party.Identifier));
				}
				if (party.Name.HasContent)
				{
					list.Add(new StringElement(party.Name));
				}
				if (party.IPAddress.HasContent)
				{
					list.Add(new StringElement($"(IP {party.IPAddress.Value})"));
				}
			}

			// For example, a From party with an identifier and a name gives three rows: the bold
			// label, the identifier and the name.
			return new Stack(Stack.OrientationType.Vertical, list.ToArray());
		}

		private static IElement GetCallPartiesElement(Call call)
		{
			if (call.Parties == null)
			{
				return StringElement.Empty;
			}

			// The filtered parties are copied into a list so that Any and the loop do not each
			// re-run the null filter.
			var bsparties = new List<Party>(call.Parties.Where(p => p != null));
			if (!bsparties.Any())
			{
				return StringElement.Empty;
			}
			var stack = new Stack(Stack.OrientationType.Vertical);
			foreach (Party party in bsparties)
			{
				bool hasIdentifier = party.Identifier.HasContent;
				string partyRoleIconName = GetPartyRoleIconName(party);
				Stack subStack = new Stack(Stack.OrientationType.Vertical);
				if (party.Identifier.HasContent)
				{
					subStack.Add(new IconElement(new StringElement(party.Identifier), partyRoleIconName));
				}
				if (party.Name.HasContent)
				{
					// The role icon goes on the first line shown, which is the identifier if
					// present and otherwise the name; a party with neither gets no icon and shows
					// only its IP line, if it has one.
					if (hasIdentifier)
					{
						subStack.Add(new StringElement(party.Name));
					}
					else
					{
						subStack.Add(new IconElement(new StringElement(party.Name), partyRoleIconName));
					}
				}
				if (party.IPAddress.HasContent)
				{
					subStack.Add(new StringElement($"(IP {party.IPAddress.Value})"));
				}

				stack.Add(subStack);
			}
			return stack;
		}

		public override IElement GetAfterHeaderElement(IEnumerable<Call> items)
		{
			// The warning is built only when at least one call has content; otherwise no element
			// is added after the header.
			if (items != null && items.Any(i => i.HasContent))
			{
				// Every call's party list is flattened; a call whose Parties is null contributes
				// no parties, like the null checks above.
				return StructureHelper.GetInferredWarning(items.SelectMany(c => c.Parties ?? Enumerable.Empty<Party>()));
			}
			
			return null;
		}

		private static string GetPartyRoleIconName(Party party)
		{
			switch (party.Role.Value)
			{
				case PartyRole.From:
					return "FromArrow";
				case PartyRole.To:
					return "ToArrow";
				default:
					// Other roles, and any role besides From and To, get an empty icon name.
					return "";
			}
		}
	}
}
