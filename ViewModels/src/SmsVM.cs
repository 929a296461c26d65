/*
 * Presents an SMS message for display. Its title lists the parties grouped by role, followed by
 * the quoted body. Its subtitle is built from the send time, the folder and the deleted state.
 * Role labels and other words come from ResourceService by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Models;
using System.Drawing;
using ViewModels.Resources;
using Common.Resources;

namespace ViewModels
{
	[ViewModel(typeof(SMS))]
	public class SmsVM : ModelVM<SMS>
	{
		public SmsVM(SMS content) : base(content) { }

		public override Bitmap Icon { get { return Utilities.GetFolderIcon(this, Content.Folder.Value); } }

		public override Bitmap SmallClassIcon { get { return Icons.sms_16; } }

		public override Bitmap ClassIcon { get { return Icons.sms_32; } }

		public static string RolesToString(IEnumerable<Data.Models.Party> parties, string roleSeparator)
		{
			// Parties whose identifier has no content are dropped before grouping, so a role with
			// only such parties does not appear at all.
			Dictionary<PartyRole, IEnumerable<string>> roles = parties.Where(p => p.Identifier.HasContent).GroupBy(p => p.Role.Value).ToDictionary(p => p.Key,
					p => p.Select(r => r.Identifier.Value));
			// When every remaining party has role None, the identifiers are joined without any
			// role label.
			if (roles.Count == 1 && roles.Keys.First() == PartyRole.None)
			{
				return string.Join(", ", roles[PartyRole.None].Where(p => !string.IsNullOrEmpty(p)).ToArray());
			}
			else
			{
				// If no party has an identifier, the dictionary is empty and this branch returns
				// an empty string.
				List<string> strings = new List<string>();
				foreach (KeyValuePair<PartyRole, IEnumerable<string>> pair in roles)
				{
					IEnumerable<string> procValues = pair.Value.Where(v => !string.IsNullOrEmpty(v.Trim()));
					// Each label comes from a resource key built from the role's name; for
					// example, a role named X is looked up under "SMSX".
					strings.Add(string.Format("{0}: {1}", ResourceService.GetString(string.Format("SMS{0}", pair.Key)),
						string.Join(", ", procValues.ToArray())));
				}
				return string.Join(roleSeparator, strings.ToArray());
			}
		}

		public override string Title
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				string partyString = RolesToString(Content.Parties, "; ");
				builder.Append(partyString);
				// The separator is added only when there is party text, so a message without
				// usable parties shows just the quoted body.
				if (!string.IsNullOrEmpty(partyString))
					builder.Append(": ");
				if (Content.Body.HasContent)
					builder.AppendFormat("\"{0}\"", Content.Body.Value);
				return builder.ToString();
			}
		}

		public override string Subtitle
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				// Parts are appended back to back in this order: time, folder, then deleted
				// marker, each only when present.
				if (Content.TimeStamp.HasContent)
					builder.AppendFormat("{0}: {1}", ResourceService.GetString("SMSStatusSent"), Content.TimeStamp.Value);
				if (Content.Folder.HasContent)
					builder.AppendFormat("{0}: {1}", ResourceService.GetString("SMSFolder"), Content.Folder.Value);
				if (Content.Deleted == Data.Files.DeletedState.Deleted)
					builder.Append(ResourceService.GetString("GlobalDeleted"));
				return builder.ToString();
			}
		}

		public override string PluralName
		{
			get { return ResourceService.GetString("DataModelsSMSPlural"); }
		}
	}
}
