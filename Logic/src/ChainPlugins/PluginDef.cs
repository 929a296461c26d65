/*
 * Describes a plugin that can be placed in a chain. It has an Id-based identity, a Contract of
 * input parameters, and descriptive fields kept as entries of a string-keyed MetaData dictionary.
 * Most descriptive properties read MetaData through SafeGetMetaData, write it directly, and raise
 * PropertyChanged with the property's own name, so MetaData is the one store that these properties
 * and the subclasses share. Equality and hashing depend only on Id. IsBuiltIn classifies an
 * instance by which subclass it is.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Logic.Chains;
using Services.Db;

#endregion

namespace Logic.ChainPlugins
{
    public abstract class PluginDef : IEquatable<PluginDef>, IChainElement, INotifyPropertyChanged, IDbItem
    {
        private string _name;

        /// <summary>
        /// Every MetaData-backed string starts out empty except FeatureID, which is absent and so
        /// reads as null until set. MultiInputDumps is stored as the string "False".
        /// </summary>
        protected PluginDef()
        {
            Id = Guid.NewGuid();
            MetaData = new Dictionary<string, object>();
            Contract = new Contract();
            Author = String.Empty;
            Version = String.Empty;
            Description = String.Empty;
            CanonicalName = String.Empty;
            Actions = String.Empty;
            MultiInputDumps = false;
        }

        /// <summary>
        /// Specifies the plugin requires it's Contract input dump name parameters
        /// to not be dispatched 
        /// </summary>
        public bool MultiInputDumps
        {
            // Stored as the text of bool.ToString, so only the exact string "True" reads as true.
            // A missing key gives null and reads as false.
            get { return SafeGetMetaData<string>("MultiInputDumps") == "True"; }
            set
            {
                MetaData["MultiInputDumps"] = value.ToString();
                OnPropertyChanged("MultiInputDumps");
            }
        }

        /// <summary>
        /// this() runs first, so Contract already exists when the input parameters are appended to
        /// its Input list.
        /// </summary>
        protected PluginDef(string name, IEnumerable<IParamDef> inParameters)
            : this()
        {
            Name = name;
            Contract.Input.AddRange(inParameters);
        }

        /// <summary>
        /// Identity is the Id alone, so two instances with the same Id are equal even when their
        /// names or contracts differ.
        /// </summary>
        public bool Equals(PluginDef other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return other.Id.Equals(Id);
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Uses is rather than an exact type check, so two different subclasses with the same
            // Id compare equal.
            if (!(obj is PluginDef)) return false;
            return Equals((PluginDef) obj);
        }

        /// <summary>
        /// The hash comes from the settable Id, so changing Id while the object is in a HashSet or
        /// is a dictionary key makes it unreachable there.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator ==(PluginDef left, PluginDef right)
        {
            // Object.Equals handles null on either side before calling the overridden Equals. So
            // null == null is true, and null against an instance is false.
            return Object.Equals(left, right);
        }

        public static bool operator !=(PluginDef left, PluginDef right)
        {
            return !Object.Equals(left, right);
        }

        #region implementation of IDBItem
        public Guid Id { get; set; }
        #endregion

        #region implementation of IPluginDef

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("Name");
            }
        }

        public Contract Contract
        {
            get;
            set;
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        /// <summary>
        /// Returns default(T), which is null for strings, when the key is absent. A present value
        /// is cast directly, so a stored value of another type throws InvalidCastException.
        /// </summary>
        protected T SafeGetMetaData<T>(string key)
        {
            object result;
            if (MetaData.TryGetValue(key, out result))
            {
                return (T) result;
            }

            return default(T);
        }

        public String Author
        {
            get { return SafeGetMetaData<string>("Author"); }
            set
            {
                MetaData["Author"] = value;
                OnPropertyChanged("Author");
            }
        }

        public String Version
        {
            get { return SafeGetMetaData<string>("Version"); }
            set
            {
                MetaData["Version"] = value;
                OnPropertyChanged("Version");
            }
        }

        public String CanonicalName
        {
            get { return SafeGetMetaData<string>("CanonicalName"); }
            set
            {
                MetaData["CanonicalName"] = value;
                OnPropertyChanged("CanonicalName");
            }
        }

        public String Description
        {
            get { return SafeGetMetaData<string>("Description"); }
            set
            {
                MetaData["Description"] = value;
                OnPropertyChanged("Description");
            }
        }

        public String Actions
        {
            get { return SafeGetMetaData<string>("Actions"); }
            set
            {
                MetaData["Actions"] = value;
                OnPropertyChanged("Actions");
            }
        }

        public String FeatureID
        {
            get { return SafeGetMetaData<string>("FeatureID"); }
            set
            {
                MetaData["FeatureID"] = value;
                OnPropertyChanged("FeatureID");
            }
        }

        public bool IsBuiltIn
        {
            get
            {
                // The two ScriptPluginDef subclasses must be tested before ScriptPluginDef itself.
                // Otherwise they would match it and report true.
                if (this is UserPluginDef) return false;

                if (this is ProjectPluginDef) return false;

                if (this is ScriptPluginDef) return true;

                if (this is NativePluginDef) return true;

                // Any other runtime type has no classification, and the getter throws.
                throw new Microsoft.Scripting.ArgumentTypeException(String.Format(
                  "Not sure if this is builtin or not (type {0})",
                  GetType().Name));
            }
        }

        public Dictionary<string, object> MetaData
        {
            get; set;
        }

        public Type Type
        {
            // Always typeof(PluginDef), whatever the runtime subclass, unlike GetType().
            get { return typeof (PluginDef); }
        }

        public bool IsChain
        {
            get { return false; }
        }

        public override String ToString()
        {
            // Example: Name "Resize", Author "Lab", Description "Scales" and CanonicalName
            // "img.resize" give "Resize (Lab)", then "Scales" and "img.resize" on separate lines.
            return String.Format("{0} ({1})\n{2}\n{3}", Name, Author, Description, CanonicalName);
        }
    }
}
