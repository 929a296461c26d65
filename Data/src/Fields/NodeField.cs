/*
 * Wraps a single Node as a model field, keeping the node and its memory range together in a
 * SourceValuePair and setting that range's Owner to this field. Both the constructor and the Value
 * setter take the range from the node's Data and then call OnChange, which tells the owning Model
 * about the change and marks the node as used. Only the setter also links the node to the owner's
 * data store. Equality, hashing and ordering depend only on the contained node.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Store;
using Utils;
using Utils.Search;

namespace Data.Fields {
    /// <summary>
    /// Contains data regarding a value found in a file
    /// </summary>
    public class NodeField : IField, IDisposable, INotifyPropertyChanged, IComparable {

        #region ctor
        /// <summary>
        /// Either argument may be null, and the three-argument constructor accepts a missing node
        /// or a missing owner.
        /// </summary>
        public NodeField(Node node) : this(node, null) { }
        public NodeField(Model owner) : this(null, owner) { }

        readonly SourceValuePair<Node> _value = new SourceValuePair<Node>();
        /// <summary>
        /// Owner is set before OnChange runs so the owning model gets notified. Unlike the Value
        /// setter, nothing here links the node to a data store.
        /// </summary>
        public NodeField(Node value, Model owner) {
            _value.Value = value;
            Owner = owner;

            if (value != null && value.Data != null) {
                _value.Source = value.Data;
                _value.Source.Owner = this;
            }
            OnChange();
        }

        /// <summary>
        /// Hands the current node to FieldDataLinker for the given store. The Value setter calls
        /// this whenever the owner's collection has a store.
        /// </summary>
        public void LinkValue(DataStore dataStore) {
            FieldDataLinker.Link(Value, dataStore);
        }

        /// <summary>
        /// A node field exposes no inner values or fields, so this method and GetInnerFields yield
        /// empty sequences whatever isRecursive is.
        /// </summary>
        public IEnumerable<TV> GetValues<TV>(bool isRecursive = true) {
            yield break;
        }

        public IEnumerable<KeyValuePair<string, IField>> GetInnerFields(bool isRecursive) {
            yield break;
        }

        public void Dispose() {
            if (_value != null)
                _value.Dispose();
        }
        #endregion ctor

        /// <summary>
        /// Gets the Model that contains the field
        /// </summary>
        public Model Owner {
            get;
            internal set;
        }

        #region public virtual

        /// <summary>
        /// Node fields never match text or watch-list terms: Contains returns false and both
        /// searches yield no matches.
        /// </summary>
        public bool Contains(String value) {
            return false;
        }

        public IEnumerable<SearchMatch> WatchListSearch(SearchTerm term) {
            yield break;
        }

        public IEnumerable<SearchMatch> Search(SearchTerm value) {
            yield break;
        }

        #endregion public virtual

        #region public properties

        /// <summary>
        /// True only when the held pair's string form is non-empty.
        /// </summary>
        public bool HasContent {
            get {
                return _value != null && !string.IsNullOrEmpty(_value.ToString());
            }
        }

        public bool HasWatchListMatch {
            get;
            set;
        }

        public Type Type {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore this field when comparing models (with PseudonymsModelEqualityComparer for instance)
        /// </summary>
        public bool IgnoreCompare {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Node contained in this field
        /// </summary>
        public Node Value {
            get {
                return _value.Value;
            }
            // The node is stored first so that LinkValue sees the new node. The source range is
            // then taken from its Data, and only after that are the owner and the node notified.
            set {
                _value.Value = value;

                var model = Owner;

                if (model != null && model.ModelCollection != null && model.ModelCollection.DataStore != null)
                    LinkValue(model.ModelCollection.DataStore);

                // A null node, or a node without Data, leaves the field with no source range
                // rather than the previous node's range.
                if (_value.Value != null && _value.Value.Data != null) {
                    _value.Source = value.Data;
                    if (_value.Source != null)
                        _value.Source.Owner = this;
                }
                else
                    _value.Source = null;

                OnChange();
            }
        }

        public MemoryRange Source {
            get { return _value.Source; }
        }
        #endregion public properties

        #region public methods

        public override String ToString() {
            if (Value != null)
                return Value.Name ?? string.Empty;

            return string.Empty;
        }

        #endregion public methods

        /// <summary>
        /// Runs after every construction and every Value assignment. A null owner or a null node
        /// just skips that half.
        /// </summary>
        private void OnChange() {
            if (Owner != null)
                Owner.OnFieldChanged(this);

            if (Value != null)
                Value.NodeUsed();
        }

        #region IEquatable<NodeField> Members

        public bool Equals(NodeField other) {
            return object.Equals(Value, other.Value);
        }

        public override bool Equals(object obj) {
            if (obj is NodeField) {
                NodeField other = obj as NodeField;
                return this.Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Consistent with Equals: fields holding equal nodes hash alike, and a field without a
        /// node hashes to 0.
        /// </summary>
        public override int GetHashCode() {
            if (Value == null)
                return 0;

            return Value.GetHashCode();
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders only by whether a node is present, so a field with a node sorts after one
        /// without. For example, this with a node against other with none gives 1. Any two fields
        /// that both hold nodes compare as 0, and a non-NodeField argument counts as an empty
        /// field.
        /// </summary>
        public int CompareTo(object obj) {
            var other = obj as NodeField;

            if (other == null)
                return this.Value == null ? 0 : 1;

            if (other.Value == null)
                return this.Value == null ? 0 : 1;

            if (this.Value == null)
                return -1;

            return 0;
        }

        #endregion

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
