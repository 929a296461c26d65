using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Data.Files;
using Data.Memory;
using Data.Models;
using Utils.Collections;
using Utils.Search;

namespace Data.Core
{
	/// <summary>
	/// A list of metadata objects.
	/// </summary>
	public class MetaData : ObservableList<MetaDataField>, IComparable, IComparable<MetaDataField>
	{
		/// <summary>
		/// Name of metadata group for all export files.
		/// </summary>
		public static readonly string EXPORT_METADATA_GROUP_NAME = "File Metadata";

		/// <summary>
		/// Name of the group for metadata from EXIF.
		/// </summary>
		public static readonly string EXPORT_METADATA_EXIF_GROUP_NAME = "EXIF";

		/// <summary>
		/// Metadata fields from EXIF that will be displayed in the file details screen.
		/// </summary>
		public static readonly string[] EXIF_FIELDS_TO_DISPLAY = new string[] { "Model", "Make" };

		/// <summary>
		/// Creates a new meta data list - essentially a dictionary that can hold
		/// multiple values for the same key.
		/// </summary>
		public MetaData()
		{
			// Every added or replaced field takes this list as its Owner, and a removed field
			// clears it.
			CollectionChanged += OnCollectionChanged;
		}

		/// <summary>
		/// Creates a new meta data list with the specified metadata
		/// fields initially.
		/// </summary>
		public MetaData(IEnumerable<MetaDataField> items) : this()
		{
			AddRange(items);
		}

		/// <summary>
		/// Handles changes to the items collection to establish
		/// parent-child relationship.
		/// </summary>
		private void OnCollectionChanged(object sender,
			NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add ||
				e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (MetaDataField md in e.NewItems)
				{
					md.Owner = this;
				}
			}

			else if (e.Action == NotifyCollectionChangedAction.Remove ||
				e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (MetaDataField md in e.OldItems)
				{
					// Owner is cleared only while it still points here, so a field that has since
					// been added to another list keeps that owner.
					if (md.Owner == this)
						md.Owner = null;
				}
			}
		}

		/// <summary>
		/// Merges the contents of the provided metadata
		/// with this one, overwriting preexisting fields and values.
		/// </summary>
		public void Merge(MetaData other)
		{
			// Fields are matched by name and group, never by value. A match has its value
			// overwritten and an unmatched field is created. If other holds two "Make" fields in
			// the same group, the last one's value wins.
			foreach (MetaDataField otherField in other)
			{
				MetaDataField field = GetOrCreate(otherField.Name,
					otherField.Group);
				field.Value = otherField.Value;
			}
		}

		/// <summary>
		/// Adds a new metadata field.
		/// </summary>
		public MetaDataField Add(string name)
		{
			return Add(name, null);
		}

		/// <summary>
		/// Adds a new metadata field.
		/// </summary>
		public MetaDataField Add(string name, string value)
		{
			return Add(name, value, null, null);
		}

		/// <summary>
		/// Adds a new metadata field.
		/// </summary>
		public MetaDataField Add(string name, string value, string group)
		{
			return Add(name, value, null, group);
		}

		/// <summary>
		/// Adds a new metadata field.
		/// </summary>
		public MetaDataField Add(string name, string value,
			MemoryRange source, string group)
		{
			MetaDataField field = new MetaDataField(name, value, source, group);
			Add(field);
			return field;
		}

		/// <summary>
		/// Adds a unique meta data field (will not add a duplicate).
		/// </summary>
		public MetaDataField AddUnique(MetaDataField field)
		{
			// Duplicates are found with MetaDataField.Equals. When one exists, the existing
			// instance is updated and returned instead of the argument, so callers should use the
			// return value.
			MetaDataField r = this.FirstOrDefault(f => f.Equals(field));

			if (r == null)
			{
				Add(field);
				return field;
			}

			// If we have a source, but the existing field does not
			// update the source field. (lets artifacts that
			// have been converted from memory ranges to files
			// convert back).
			if (r.Source == null && field.Source != null)
				r.Source = field.Source;
			// An intact copy marks the existing field intact, but a non-intact copy never changes
			// an intact field.
			if (r.Deleted != DeletedState.Intact &&
				field.Deleted == DeletedState.Intact)
				r.Deleted = field.Deleted;

			return r;
		}

		/// <summary>
		/// Adds a range of unique meta data fields (will not add duplicates).
		/// </summary>
		public void AddRangeUnique(IEnumerable<MetaDataField> fields)
		{
			// New fields are collected here and added in one AddRange. Each field is also checked
			// against this list, so duplicates within the input itself are added only once.
			List<MetaDataField> newFields = new List<MetaDataField>();

			// Add each field as unique.
			foreach (MetaDataField field in fields)
			{
				// Check common list.
				MetaDataField r = this.FirstOrDefault(f => f.Equals(field)) ??
					newFields.FirstOrDefault(f => f.Equals(field));

				if (r == null)
				{
					newFields.Add(field);
				}

				// If we have a source, but the existing field does not
				// update the source field. (lets artifacts that
				// have been converted from memory ranges to files
				// convert back).
				else
				{
					if (r.Source == null && field.Source != null)
						r.Source = field.Source;

					if (r.Deleted != DeletedState.Intact &&
						field.Deleted == DeletedState.Intact)
						r.Deleted = field.Deleted;
				}
			}

			// Add in fields to common list.
			AddRange(newFields);
		}

		/// <summary>
		/// Returns the first metadata field with the specified name or null.
		/// </summary>
		public MetaDataField Get(string name)
		{
			// Uses case-sensitive ordinal string equality. The group is ignored, and with several
			// matches the earliest added field wins.
			return this.Where(f => f.Name == name).FirstOrDefault();
		}
		/// <summary>
		/// Returns the first metadata field with the specified name or null.
		/// </summary>
		public MetaDataField Get(string name, string group)
		{
			// A null group matches only fields whose group is null, not an empty group.
			return this.Where(f => f.Name == name && f.Group == group).FirstOrDefault();
		}

		/// <summary>
		/// Returns the first metadata field with the specified name or null.
		/// </summary>
		public MetaDataField Get(string name, string value, string group)
		{
			// Value is part of the match here, so fields with the same name and group but other
			// values are not found.
			return this.FirstOrDefault(f => f.Name == name && f.Value == value &&
				f.Group == group);
		}

		/// <summary>
		/// Retrieves the first metadata field with the specified name.
		///
		/// If not existing, a new empty one is created with the given name.
		/// </summary>
		public MetaDataField GetOrCreate(string name)
		{
			// Can return a grouped field, since Get(name) ignores the group. A created field has a
			// null value and no group.
			return Get(name) ?? Add(name);
		}
		/// <summary>
		/// Retrieves the first metadata field with the specified name.
		///
		/// If not existing, a new empty one is created with the given name.
		/// </summary>
		public MetaDataField GetOrCreate(string name, string group)
		{
			return Get(name, group) ?? Add(name, null, group);
		}

		/// <summary>
		/// Retrieves the first metadata field with the specified name.
		///
		/// If not existing, a new empty one is created with the given name.
		/// </summary>
		public MetaDataField GetOrCreate(string name, string value, string group)
		{
			// Because the value is part of the lookup, this can add a second field with the same
			// name and group that differs only in value.
			return Get(name, value, group) ?? Add(name, value, group);
		}

		/// <summary>
		/// Performs searching within this metadata list and
		/// returns any search matches.
		/// </summary>
		public virtual IEnumerable<SearchMatch> Search(SearchTerm value)
		{
			// A null term or a blank search string yields no matches. The loop runs only when the
			// result is enumerated.
			if (value != null && !string.IsNullOrWhiteSpace(value.SearchString))
			{
				foreach (MetaDataField f in this)
				{
					foreach (SearchMatch m in f.Search(value))
					{
						// Labels each hit with the field it came from, e.g. "EXIF.Model", or just
						// "Model" when the group is null or empty.
						m.FieldName = !String.IsNullOrEmpty(f.Group)
							? f.Group + "." + f.Name
							: f.Name;
						yield return m;
					}
				}
			}
		}

		/// <summary>
		/// Returns a string representing all metadata fields.
		/// </summary>
		public override string ToString()
		{
			// Groups are not written, so same-named fields from different groups produce lines
			// that look alike.
			StringBuilder builder = new StringBuilder();
			foreach (MetaDataField field in this)
			{
				builder.AppendLine(string.Format("{0} = {1}", field.Name,
				field.Value));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Provides a convenient indexer for accessing and 
		/// setting metadata fields by name.
		/// </summary>
		public string this[string name]
		{
			get
			{
				MetaDataField field = Get(name);
				// Returns null both when no field has this name and when the field's value is
				// null.
				return field != null ? field.Value : null;
			}

			set
			{
				// Ignores groups: sets the first field with this name in any group, or adds an
				// ungrouped one.
				MetaDataField field = GetOrCreate(name);
				field.Value = value;
			}
		}

		#region IComparable
		/// <summary>
		/// Compares the string representations of this metadata list
		/// and the given object.
		/// </summary>
		public int CompareTo(object obj)
		{
			// Orders by a culture-sensitive comparison of the whole "name = value" text, not field
			// by field.
			return ToString().CompareTo(obj.ToString());
		}

		/// <summary>
		/// Compares the string representations of this metadata list
		/// and the given field.
		/// </summary>
		public int CompareTo(MetaDataField other)
		{
			return ToString().CompareTo(other.ToString());
		}
		#endregion // IComparable
	} // MetaData
} // Data.Core
