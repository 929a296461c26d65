using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Data.EntityKey;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Models.LocationModels;
using Services;
using Utils.Search;
using Common.Resources;

namespace Data.Core
{
    /// <summary>
    /// A named string value with an optional group, memory source and deleted state. Each instance
    /// gets its own Id, but Equals and GetHashCode compare only Name, Value and Group, so two
    /// distinct fields can be equal.
    /// </summary>
    public class MetaDataField : IIdentifiable, INotifyPropertyChanged, IUniqueInfo
    {
        private string _name;
        private string _group;

        public MetaDataField CreateShallowCopy()
        {
            // The copy shares the same _value object, so setting Value or Source on either field
            // shows on both. Id, Owner and the PropertyChanged subscribers are copied as well.
            return (MetaDataField)this.MemberwiseClone();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <returns>
        /// The event that is raised when a property is changed on a component.
        /// </returns>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Deleted state of this field. If this is a field created by an analyzer, the deleted state is inherited from
        /// the source -> analyzer parent -> artifact chain.
        /// </summary>
        private DeletedState _deleted = DeletedState.Intact;

        /// <summary>
        /// Class containing the field value and its source
        /// </summary>
        private readonly SourceValuePair<string> _value = new SourceValuePair<string>();

        /// <summary>
        /// Constructor, sets a new Id
        /// </summary>
        public MetaDataField(string name, string value = null, MemoryRange source = null, string group = null)
        {
            // Id is set first. The setters below raise PropertyChanged, but no handler can be
            // attached yet while the constructor runs.
            Id = Guid.NewGuid();

            Name = name;

            Group = group;

            Source = source;

            Value = value;
        }

		[Obsolete("Use constructor with optional parameters")]
		public MetaDataField(string name, string value, string group)
			: this(name, value, null, group)
		{
		}
		
        /// <summary>
        /// Send the PropertyChanged event passing the appropriate args
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
	        if (PropertyChanged != null)
	        {
		        PropertyChanged(this, new PropertyChangedEventArgs(propName));
	        }
        }

        /// <summary>
        /// String representation of this class
        /// </summary>
        public override string ToString()
        {
            // Formatting a null Value gives an empty string, so null and "" both print as
            // "(NULL)". For example, Name "IMEI", Group "SIM" and Value null give "IMEI (SIM):
            // (NULL)".
            var value = string.Format("{0}", Value);
            if (string.IsNullOrEmpty(value))
            {
                value = "(NULL)";
            }

            if (!string.IsNullOrEmpty(Group))
            {
                return string.Format("{0} ({1}): {2}", Name, Group, value);
            }

            return string.Format("{0}: {1}", Name, value);
        }

        /// <summary>
        /// The name of the MetaDataField
        /// </summary>
        public string Name
        {
            get 
            { 
                return _name; 
            }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The value of the MetaDataField
        /// </summary>
        public string Value
        {
            get
            {
				// When the helper finds a coordinate for this name and raw text, the coordinate's
				// text is returned instead of the stored text. Equals, GetHashCode and the
				// name-value key use this getter, but Search reads the raw stored text.
				var coordinate = MetaDataFieldHelper.GetCoordinate(_name, _value.Value);
				if (coordinate != null)
	            {
		            return coordinate.ToString();
	            }
	  
				return _value.Value;
            }

			set
            {
                _value.Value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Source (offset in container file) of the MetaDataField
        /// </summary>
        public MemoryRange Source
        {
            get { return _value.Source; }

            set
            {
                _value.Source = value;
                if (_value.Source != null)
                {
                    // The range is stamped with this field as its owner. Setting null leaves any
                    // previous range's Owner unchanged.
                    _value.Source.Owner = this;
                }

                OnPropertyChanged("Source");
            }
        }

        /// <summary>
        /// The Group this MetaDataField belongs to
        /// </summary>
        public string Group
        {
            get { return _group; }

            set
            {
                _group = value;
                OnPropertyChanged("Group");
            }
        }

        /// <summary>
        /// Returns the localized version of the Group for display purposes only
        /// </summary>
        public string LocalizedGroup
        {
            get 
            {
                // Only the export group is translated. Every other group is shown exactly as
                // stored.
                if (_group == MetaData.EXPORT_METADATA_GROUP_NAME)
                {
                    return ResourceService.GetString("MetaDataExportGroupName");
                }

                return _group;
            }
        }

        /// <summary>
        /// Deleted state of this field. If this is a field created by an analyzer, the deleted state is inherited from
        /// the source -> analyzer parent -> artifact chain.
        /// </summary>
        public DeletedState Deleted
        {
            get { return _deleted; }

            set
            {
                _deleted = value;
                OnPropertyChanged("Deleted");
            }
        }

        /// <summary>
        /// Search the MetaDataField
        /// </summary>
        public IEnumerable<SearchMatch> Search(SearchTerm searchTerm)
        {
            // A null term, or a search string that is empty or whitespace, yields no matches. A
            // value match is yielded before a name match, and both can come from one field.
            if (searchTerm != null && !string.IsNullOrWhiteSpace(searchTerm.SearchString))
            {				
	            if (this._value != null)
				{
		            var match = SearchMatch.SearchTerm(this._value.Value, searchTerm);
		            if (match != null)
		            {
			            match.Source = Source;
			            yield return match;
		            }
	            }
				
				var nameMatch = SearchMatch.SearchTerm(_name, searchTerm);
                if (nameMatch != null)
                {
                    nameMatch.Source = Source;
                    yield return nameMatch;
                }
            }
        }

        /// <summary>
        /// Reference to the MetaData of which this MetaDataField is part of
        /// </summary>
        public MetaData Owner { get; internal set; }
     
        /// <summary>
        /// Override comparison operator
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            // The exact type is required, so an instance of a derived type never equals a
            // MetaDataField. Source, Deleted and Id are ignored.
            if (obj.GetType() != typeof(MetaDataField))
            {
                return false;
            }

            var other = (MetaDataField)obj;

            if (this.Name != other.Name ||
                this.Value != other.Value ||
                this.Group != other.Group)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Null and empty parts add nothing, so null and "" hash alike, which matches Equals.
            // Changing Name, Value or Group while the field sits in a hash-based collection
            // changes its hash.
            int hash = 17;

            if (!string.IsNullOrEmpty(this.Name))
            {
                hash = hash * 31 + this.Name.GetHashCode();
            }

            if (!string.IsNullOrEmpty(this.Value))
            {
                hash = hash * 31 + this.Value.GetHashCode();
            }

            if (!string.IsNullOrEmpty(this.Group))
            {
                hash = hash * 31 + this.Group.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Unique identifier of this MetaDataField, assigned on construction
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// IronPython expects this special method to be defined
        /// </summary>
        public string __repr__()
        {
            return this.ToString();
        }

        /// <summary>
        /// Returns the EntityKey of this instance
        /// </summary>
        /// <remarks>
        /// NOTE: Do not rewrite this method, a specific algorithm for selecting the fields to be included in the hashcode and their concatenation
        /// is required and also defined in other classes for the same purpose (generation of EntityKey).
        /// </remarks>
        public EntityKey.EntityKey GetEntityKey()
        {
            // The deleted state is stored in the key as text, so the same content that is intact
            // in one place and deleted in another gives different keys.
            EntityKey.EntityKey entityKey = new EntityKey.EntityKey(this, this.Deleted.ToString());

            // The EntityKey is generated from the memory source if available, otherwise from the [Name][Value][Group] fields
            if (this.Source != null && this.Source.ChunkCount > 0)
            {
                // If the source has chunks and a non-empty memory key, only that memory key is
                // hashed. Name, Value and Group then have no effect on the key.
                var memoryKey = Model.GetMemoryKey(Source);
                if (!string.IsNullOrEmpty(memoryKey))
                {
                    uint hashcode = EntityKey.MurmurHash2.GetHashCode(memoryKey);

                    entityKey.HashCode = hashcode;

                    return entityKey;
                }
            }

            // Concatenate an string representation of all fields. The format FormatFieldValue is defined in order to produce no-ambiguity in the string...

            var hashString = new System.Text.StringBuilder();

            // The parts are always appended in the order Name, Value, Group, each in brackets, and
            // empty parts are left out. For example, Name "IMEI" with Group "SIM" and no Value
            // hashes the text of the two bracketed formatted parts. Keys are matched against other
            // extractions, so the order and brackets must not change.
            if (!string.IsNullOrEmpty(Name))
            {
                hashString.AppendFormat("[{0}]", Model.FormatFieldValue(Name));
            }
            if (!string.IsNullOrEmpty(Value))
            {
                hashString.AppendFormat("[{0}]", Model.FormatFieldValue(Value));
            }
            if (!string.IsNullOrEmpty(Group))
            {
                hashString.AppendFormat("[{0}]", Model.FormatFieldValue(Group));
            }

            // Generate the MurMurHash2 32bit hashcode of this string representation
            entityKey.HashCode = MurmurHash2.GetHashCode(hashString.ToString());

            return entityKey;
        }

        /// <summary>
        /// Compares two EntityKeys base on: Type, DeletedState, HashCode 
        /// </summary>
        public bool EqualsByKey(EntityKey.EntityKey key)
        {
            // The key is rebuilt on every call, and key must not be null. The two keys must agree
            // on the runtime type of Type, the deleted state and the hash.
            EntityKey.EntityKey thisKey = this.GetEntityKey();

            if (thisKey.Type.GetType() != key.Type.GetType() ||
                thisKey.DeletedState != key.DeletedState ||				
                thisKey.HashCode != key.HashCode)
            {
                return false;
            }
            return true;
        }

    }
}
