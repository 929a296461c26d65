using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Data.Models;
using Data.Store;
using Utils.Search;

namespace Data.Fields
{
    /// <summary>
    /// A field of a model. Values can be read recursively through nested fields and searched, and
    /// the field is disposable.
    /// </summary>
    public interface IField : IDisposable, INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// Return true if the field contain a specifit value
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if the field contain the value</returns>
        bool Contains(string value);
        /// <summary>
        /// Search run for watch lists; HasWatchListMatch records the outcome.
        /// </summary>
        IEnumerable<SearchMatch> WatchListSearch(SearchTerm term);
        IEnumerable<SearchMatch> Search(SearchTerm value);

        /// <summary>
        /// This breaks encapsulation patter but is required due to the design model decision.
        /// If we'd like to keep the encapsulation patter, we could use a ConnectableModel instance,
        /// which holds triple value - Source Value, Setter, Model -> with this design we could hide the linking implementation
        /// </summary>
        /// <param name="dataStore"></param>
        void LinkValue(DataStore dataStore);


        /// <summary>
        /// With isRecursive true by default, values of nested fields are included.
        /// </summary>
        IEnumerable<TV> GetValues<TV>(bool isRecursive = true);
        IEnumerable<KeyValuePair<String, IField>> GetInnerFields(bool isRecursive);

        /// <summary>
        /// The model that holds the input data
        /// </summary>
        Model Owner { get; }

        /// <summary>
        /// Different from IsEmpty, which can be interpreted as a field that was not intended to have content
        /// For instance in a contact model there may be a field to hold the next of kin. The field can be empty since the contact does not have this info.
        /// However it's trivial to say that no content fields are not worth showing.
        /// </summary>
        bool HasContent { get; }
        Boolean HasWatchListMatch { get; set; }
        /// <summary>
        /// The type of the field's value.
        /// </summary>
        Type Type { get; }
        /// <summary>
        /// When true, the field is meant to be skipped by comparisons.
        /// </summary>
        bool IgnoreCompare { get; set; }
    }

    /// <summary>
    /// A single value with its source memory range.
    /// </summary>
    public interface ISingleField : IField, IReadOnlySourceValuePair
    {
        /// <summary>
        /// True when the value was not read directly from a source.
        /// </summary>
        bool IsInferred { get; }
    }

    public interface ISingleModelField : IField
    {
        Model Value { get; }
    }

    public interface IMultiField : 
        IField
    {
        /// <summary>
        /// Each item keeps its own source range.
        /// </summary>
        IEnumerable<ISourceValuePair> Items { get; }
        Int32 Count { get; }
    }

    public interface IMultiModelField : IField
    {
        IEnumerable<Model> Items { get; }
        /// <summary>
        /// Zero-based index, valid up to Count minus 1.
        /// </summary>
        Model this[Int32 index] { get; }
        Int32 Count { get; }
    }

}
