/*
 * Builds the table layout for Contact models: six localized columns, a set of small row images,
 * and two formatters that turn one element of a multi-valued contact field into its cell text and
 * image key. The layout is found through the TableLayout attribute naming the Contact type. Both
 * formatters use the shared CategoryToImage map, whose values are the same keys registered in
 * Images, so a category string resolves to an image name in two steps. Neither formatter clears
 * text or imageKey when it has nothing to write, so the caller's values stay in place.
 */
using System.Collections.Generic;
using Data.Fields;
using Data.Models.ContactModels;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[global::Layouts.TableLayout(typeof(Contact))]
	class ContactTableLayout : global::Layouts.AbstractTableLayout
	{
		public ContactTableLayout()
		{
			// Entries, Addresses, Organizations and Notes set SplitColumns, and Entries and
			// Addresses pass each element position to their formatter as multiValueIndex.
			// Organizations sets ValueFormatter to null explicitly and Notes and Source set none.
			Columns.AddRange(new[]
			{
				new global::Layouts.ColumnLayout {Name = "Name",      Caption = Common.Resources.ResourceService.GetString("ContactName"),         Type = global::Layouts.ColumnType.Text},
				new global::Layouts.ColumnLayout {Name = "Entries",   Caption = Common.Resources.ResourceService.GetString("ContactEntry"),        ValueFormatter = FormatContactEntry,   SplitColumns = true, Type = global::Layouts.ColumnType.Text },
				new global::Layouts.ColumnLayout {Name = "Addresses", Caption = Common.Resources.ResourceService.GetString("ContactAddress"),       ValueFormatter = FormatStreetAddress,  SplitColumns = true, Type = global::Layouts.ColumnType.Text, HideIfEmpty = true },
				new global::Layouts.ColumnLayout {Name = "Organizations", Caption = Common.Resources.ResourceService.GetString("ContactOrganization"),   ValueFormatter = null,   SplitColumns = true, Type = global::Layouts.ColumnType.Text, HideIfEmpty = true },
				new global::Layouts.ColumnLayout {Name = "Notes",     Caption = Common.Resources.ResourceService.GetString("ContactNote"),         Type = global::Layouts.ColumnType.Text, SplitColumns=true, HideIfEmpty = true },
				new global::Layouts.ColumnLayout {Name = "Source",    Caption = Common.Resources.ResourceService.GetString("GlobalSource"),        Type = global::Layouts.ColumnType.Text, HideIfEmpty = true },

			});

			// Each Key here is an imageKey that a formatter may return, and Name is the image
			// resource it selects; for example the key "Mobile" selects "table_mobile".
			Images.AddRange(new[]
			{
			 new global::Layouts.ImageEntry {Key = "General", Name = "table_general"},
			 new global::Layouts.ImageEntry {Key = "Home", Name = "table_home"},
			 new global::Layouts.ImageEntry {Key = "Mobile", Name = "table_mobile"},
			 new global::Layouts.ImageEntry {Key = "Work", Name = "table_work"},
			 new global::Layouts.ImageEntry {Key = "Fax", Name = "table_fax"},
			 new global::Layouts.ImageEntry {Key = "Email", Name = "table_email"},
			 new global::Layouts.ImageEntry {Key = "Car", Name = "table_car"},
			 new global::Layouts.ImageEntry {Key = "Web", Name = "table_world"},
			 new global::Layouts.ImageEntry {Key = "Pager", Name = "table_pager"}
			});
		}

		/// <summary>
		/// Maps a contact category string to an image key from Images. Unknown and Other both map
		/// to the key "Unknown".
		/// </summary>
		private static readonly Dictionary<string, string> CategoryToImage = new Dictionary<string, string>
		{
			{ContactCategory.Unknown, "Unknown"},
			{ContactCategory.Other, "Unknown"},
			{ContactCategory.Home,"Home"},
			{ContactCategory.Mobile,"Mobile"},
			{ContactCategory.Work,"Work"},
			{ContactCategory.Fax,"Fax"},
			{ContactCategory.Car,"Car"},
            { ContactCategory.General, "General" },
			{ContactCategory.Pager,"Pager"},
		};

		/// <summary>
		/// Formats the element at multiValueIndex of a MultiModelField&lt;ContactEntry&gt;. Any
		/// other value type, or an index at or beyond Count, leaves both text and imageKey
		/// untouched.
		/// </summary>
		private static void FormatContactEntry(object value, int multiValueIndex, ref string text, ref string imageKey)
		{
			var field = value as MultiModelField<ContactEntry>;
			if ((field != null) && (field.Count > multiValueIndex))
			{
				var entry = field[multiValueIndex];
				// A null entry value is shown as an empty string rather than left as the caller's
				// text.
				text = entry.Value.Value ?? "";
				// Only phone entries look at their category; email and web entries get a fixed key
				// whatever their category, and any other domain leaves imageKey as it was.
				if (entry.Domain.Value == ContactDomain.Phone)
				{
					string category;
					// Example: a phone entry with category Mobile finds "Mobile" in the map, which
					// Images turns into "table_mobile". A phone entry with no category, or with
					// one absent from the map, keeps the caller's imageKey.
					if (entry.Category.HasContent && CategoryToImage.TryGetValue(entry.Category.Value, out category))
					{
						imageKey = category;
					}
				}
				else if (entry.Domain.Value == ContactDomain.Email)
				{
					imageKey = "Email";
				}
				else if (entry.Domain.Value == ContactDomain.Web)
				{
					imageKey = "Web";
				}
			}
		}

		/// <summary>
		/// Formats one StreetAddress from a MultiModelField&lt;StreetAddress&gt;, using the same
		/// type and index checks as FormatContactEntry.
		/// </summary>
		private static void FormatStreetAddress(object value, int multiValueIndex, ref string text, ref string imageKey)
		{
			var field = value as MultiModelField<StreetAddress>;
			if ((field != null) && (field.Count > multiValueIndex))
			{
				var address = field[multiValueIndex];
                // A null element inside the field blanks the cell text and returns before any
                // image key is chosen.
                if (address == null)
                {
                    text = string.Empty;
                    return;
                }

				text = PrintableAddress(address);

				// Addresses share the contact category map, so an address with category Home gets
				// the "Home" image key.
				string category;
				if (address.Category.HasContent && CategoryToImage.TryGetValue(address.Category.Value, out category))
				{
					imageKey = category;
				}
			}
		}

		private static string PrintableAddress(StreetAddress s)
		{
			return s.ShortFormat;
		}
	}
}
