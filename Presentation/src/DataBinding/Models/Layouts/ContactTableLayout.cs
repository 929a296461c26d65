/*
 * Describes how Contact models appear in a table: the columns with their captions and flags, and
 * the image keys that cells may show. Two static formatters turn one element of a multi-valued
 * field into cell text and an image key, looked up through the category map.
 */
using System.Collections.Generic;
using Common.Resources;
using Data.Fields;
using Data.Models.ContactModels;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Contact))]
	class ContactTableLayout : AbstractTableLayout
	{
		/// <summary>
		/// Translates a category value into a key of Images; a category that is not listed leaves
		/// the image key unchanged.
		/// </summary>
		private static readonly Dictionary<string, string> CategoryToImage = new Dictionary<string, string>
		{
			{ ContactCategory.Unknown, "Unknown" },
			{ ContactCategory.Other, "Unknown" },
			{ ContactCategory.Home, "Home" },
			{ ContactCategory.Mobile, "Mobile" },
			{ ContactCategory.Work, "Work" },
			{ ContactCategory.Fax, "Fax" },
			{ ContactCategory.Car, "Car" },
			{ ContactCategory.General, "General" },
			{ ContactCategory.Pager, "Pager" }
		};

		public ContactTableLayout()
		{
			// Entries, Addresses, Organizations and Notes are marked SplitColumns; Entries and
			// Addresses get a formatter that receives the element index, while Organizations has
			// none.
			Columns.AddRange(new[]
			{
				new ColumnLayout { Name = "Name", Caption = ResourceService.GetString("ContactName"), Type = ColumnType.Text },
				new ColumnLayout { Name = "Entries", Caption = ResourceService.GetString("ContactEntry"), ValueFormatter = FormatContactEntry, SplitColumns = true, Type = ColumnType.Text },
				new ColumnLayout { Name = "Addresses", Caption = ResourceService.GetString("ContactAddress"), ValueFormatter = FormatStreetAddress, SplitColumns = true, Type = ColumnType.Text, HideIfEmpty = true },
				new ColumnLayout { Name = "Organizations", Caption = ResourceService.GetString("ContactOrganization"), ValueFormatter = null, SplitColumns = true, Type = ColumnType.Text, HideIfEmpty = true },
				new ColumnLayout { Name = "Notes", Caption = ResourceService.GetString("ContactNote"), Type = ColumnType.Text, SplitColumns = true, HideIfEmpty = true },
				new ColumnLayout { Name = "Source", Caption = ResourceService.GetString("GlobalSource"), Type = ColumnType.Text, HideIfEmpty = true }
			});

			Images.AddRange(new[]
			{
				new ImageEntry { Key = "General", Name = "table_general" },
				new ImageEntry { Key = "Home", Name = "table_home" },
				new ImageEntry { Key = "Mobile", Name = "table_mobile" },
				new ImageEntry { Key = "Work", Name = "table_work" },
				new ImageEntry { Key = "Fax", Name = "table_fax" },
				new ImageEntry { Key = "Email", Name = "table_email" },
				new ImageEntry { Key = "Car", Name = "table_car" },
				new ImageEntry { Key = "Web", Name = "table_world" },
				new ImageEntry { Key = "Pager", Name = "table_pager" }
			});
		}

		private static void FormatContactEntry(object value, int multiValueIndex, ref string text, ref string imageKey)
		{
			var entries = value as MultiModelField<ContactEntry>;
			// A value of the wrong type, or an index past the end, leaves text and imageKey
			// untouched; for example, index 2 with Count 2 returns at once.
			if (entries == null || entries.Count <= multiValueIndex)
				return;

			var entry = entries[multiValueIndex];
			text = entry.Value.Value ?? "";

			// A phone entry picks its image by category, email and web entries get fixed keys, and
			// any other domain keeps the caller's imageKey. A null entry value shows as empty
			// text.
			if (entry.Domain.Value == ContactDomain.Phone)
			{
				string image;
				if (entry.Category.HasContent && CategoryToImage.TryGetValue(entry.Category.Value, out image))
					imageKey = image;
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

		private static void FormatStreetAddress(object value, int multiValueIndex, ref string text, ref string imageKey)
		{
			var addresses = value as MultiModelField<StreetAddress>;
			if (addresses == null || addresses.Count <= multiValueIndex)
				return;

			var address = addresses[multiValueIndex];
			// A null element blanks the text but keeps the caller's image key.
			if (address == null)
			{
				text = "";
				return;
			}

			text = PrintableAddress(address);
			string image;
			if (address.Category.HasContent && CategoryToImage.TryGetValue(address.Category.Value, out image))
				imageKey = image;
		}

		/// <summary>
		/// Uses the address's ShortFormat as the cell text.
		/// </summary>
		private static string PrintableAddress(StreetAddress address)
		{
			return address.ShortFormat;
		}
	}
}
