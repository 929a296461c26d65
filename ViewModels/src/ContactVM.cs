/*
 * Holds view models for contacts and coordinates. ContactVM titles a contact with its name and
 * counts of entries, addresses and notes. Its subtitle previews up to three non-empty entries.
 * CoordinateVM only supplies icons and localized singular and plural names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;
using Data.Fields;
using Data.Models.ContactModels;
using Data.Models.LocationModels;

namespace ViewModels
{
    [ViewModel(typeof(Contact))]
    public class ContactVM : ModelVM<Contact>
    {
        public ContactVM(Contact content)
            : base(content)
        {
        }
        public override System.Drawing.Bitmap Icon { get { return Icons.contact_16; } }
        public override System.Drawing.Bitmap ClassIcon { get { return Icons.addressbook_32; } }
        public override System.Drawing.Bitmap SmallClassIcon { get { return Icons.addressbook_16; } }

        public override string Title
        {
            get
            {
                // The count words are English text built inline, not resources; name X with 1
                // entry, 2 addresses and no notes yields "X (1 entry, 2 addresses, 0 notes)", and
                // without a name the title starts at the bracket.
                StringBuilder sb = new StringBuilder();

                // first part is just name
                if (Content.Name.HasContent)
                    sb.AppendFormat("{0} ", Content.Name.Value);

                // then some stats
                sb.AppendFormat("({0} {1}, ", Content.Entries.Count, Content.Entries.Count == 1 ? "entry" : "entries");
                sb.AppendFormat("{0} {1}, ", Content.Addresses.Count, Content.Addresses.Count == 1 ? "address" : "addresses");
                sb.AppendFormat("{0} {1})", Content.Notes.Count, Content.Notes.Count == 1 ? "note" : "notes");

                return sb.ToString();
            }
        }

        public override string Subtitle
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                List<string> parts = new List<string>();

                string part;
                // first display all entries
                foreach (var entry in Content.Entries.Where((s) => s.Value != null && !string.IsNullOrEmpty(s.Value.Value)))
                {
                    part = "";
                    // An entry counts only if its value field is non-null with non-empty text; a
                    // category, when present, becomes a "Category: " prefix.
                    if (!string.IsNullOrEmpty(entry.Category.Value))
                        part = string.Format("{0}: ", entry.Category.Value);
                    part += entry.Value.Value;
                    parts.Add(part);
                }

                // Only the first three parts are shown, and "..." is appended straight after the
                // third with no separator, so five entries give "Home: 1, Work: 2, 3...".
                sb.Append(string.Join(", ", parts.Take(3).ToArray()));
                if (parts.Count > 3)
                    sb.Append("...");

                return sb.ToString();
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsContactPlural");
            }
        }
    }

    /// <summary>
    /// Coordinates get icons and localized names only; title and subtitle are not overridden in
    /// this class.
    /// </summary>
    [ViewModel(typeof(Coordinate))]
    public class CoordinateVM : ModelVM<Coordinate>
    {
        public CoordinateVM(Coordinate content)
            : base(content)
        {
        }
        public override System.Drawing.Bitmap Icon { get { return Icons.coordinate_16; } }
        public override System.Drawing.Bitmap ClassIcon { get { return Icons.coordinate_32; } }

        public override string Name
        {
            get { return Common.Resources.ResourceService.GetString("DataModelsCoordinateSingular"); }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCoordinatePlural");
            }
        }
    }
}
