using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security;

namespace Data.Store
{
    /// <summary>
    /// Provides access to a collection of models and operations on it
    /// </summary>
    public interface IModelCollection : INotifyPropertyChanged, INotifyCollectionChanged, IList
    {
        /// <summary>
        /// Appends all given items to the collection
        /// </summary>
        /// <remarks>Really useful when adding a lot of items, like during a load etc.</remarks>
        void AddRange(IEnumerable items);

        /// <summary>
        /// Returns the type of the model of this collection
        /// </summary>
        System.Type ModelType { get; }

        /// <summary>
        /// The identifier of this collection
        /// </summary>
        System.Guid Id { get; }

        /// <summary>
        /// Returns the current datastore instance
        /// </summary>
        DataStore DataStore { get; }

        /// <summary>
        /// Copies the current collection to a new list (shallow copy)
        /// </summary>
        IList CloneShallow();
    }
}
