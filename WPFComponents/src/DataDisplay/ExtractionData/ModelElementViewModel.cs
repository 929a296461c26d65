/*
 * Wraps a model collection as a summary element that exposes item and deleted counts, a caption,
 * an icon and a command that opens the collection as a document. The public constructor builds a
 * blank view model for the collection's model type as DataPresenter, which supplies the names and
 * the icon. It then subscribes to the collection and to each Model element's property changes. Any
 * collection change or item property change raises Count, DeletedCount and ContainsData again.
 * Subscriptions are added and removed as items enter and leave the collection.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media.Imaging;
using Data.Store;
using Data.ViewModels;
using Data;
using Data.Models;
using global::Services.Logger;
using Infrastructure.Interfaces.Data;
using Data.Files;
using WPFComponents.Core;
using WPFComponents.Utils.MVVM;
using WPFComponents.Services.UIGlobalSearch;
using WPFComponents.Services.Document;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class ModelElementViewModel : BaseViewModel, IModelElementViewModel
    {
        /// <summary>
        /// Protected so that subclasses using the parameterless constructor can assign it; Count
        /// and the command dereference it, so it must be set before they are used.
        /// </summary>
        protected IModelCollection _modelCollection;
        protected Guid _id;
        /// <summary>
        /// These three are raised on every change; Caption, Name and Icon are not, since they
        /// depend only on DataPresenter, which is set once.
        /// </summary>
        private static readonly string[] PropertiesArray = new[] { "Count", "DeletedCount", "ContainsData" };

        public virtual IViewModel DataPresenter { get; private set; }
        public virtual ICommand PresentDataCommand { get; private set; }
        /// <summary>
        /// Goes through the command's CanExecute, which means the collection holds at least one
        /// element.
        /// </summary>
        public virtual bool ContainsData { get { return PresentDataCommand.CanExecute(null); } }
        public virtual int Count
        {
            get { return _modelCollection.Count; }
        }

        public virtual int DeletedCount
        {
            // Elements that are not Model become null and are skipped. For example, 4 elements
            // with one non-Model and one deleted Model give 1.
            get { return _modelCollection.Cast<object>().Select(element => element as Model).Count(model => model != null && model.Deleted == DeletedState.Deleted); }
        }

        public virtual string Caption
        {
            get
            {
                string caption = string.Empty;
                if (DataPresenter != null)
                {
                    caption = DataPresenter.PluralName;
                }
                return caption;
            }
        }

        /// <summary>
        /// Takes the lowercased name of the first generic argument of the presenter's base type, so
        /// a presenter deriving from Base&lt;Call&gt; gives "call". The result is empty when there
        /// is no presenter, no base type, or a non-generic base.
        /// </summary>
        public virtual string AutoName
        {
            get
            {
                string name = string.Empty;
                if (DataPresenter != null)
                {
                    Type viewModelBaseType = DataPresenter.GetType().BaseType;
                    if (viewModelBaseType == null)
                    {
                        return name;
                    }
                    Type[] vmTypeParams = viewModelBaseType.GetGenericArguments();
                    if (vmTypeParams.Count() == 0)
                    {
                        return name;
                    }
                    name = vmTypeParams[0].Name.ToLower();
                }
                return name;
            }
        }

        /// <summary>
        /// Constructor to use by inherited classes
        /// </summary>
        protected ModelElementViewModel()
        {
            _id = Guid.NewGuid();
            // Runs first through this() in the public constructor, so the command exists before
            // the collection is attached.
            PresentDataCommand = new ActionCommand(PresentData, CanPresentData);
        }

        #region Private Methods

        private void PresentData()
        {
            // The project id is reached through the collection's DataStore and its ProjectState.
            DocumentService.Open(new UIGlobalSearchService.ModelsDocument(_modelCollection), _modelCollection.DataStore.ProjectState.Guid);
        }

        private bool CanPresentData()
        {
            return _modelCollection.Count > 0;
        }

        #endregion
        #region IModelElementViewModel Members

        public event EventHandler NameChanged;

        public string Name
        {
            // Reads DataPresenter directly, so this and Icon rely on the presenter having been
            // created in the constructor.
            get { return DataPresenter.PluralName; }
        }

        public virtual BitmapSource Icon
        {
            get { return DataPresenter.ClassIconSource; }
        }

        #endregion

        public ModelElementViewModel(IModelCollection collection)
            : this()
        {
            _modelCollection = collection;
            try
            {
                DataPresenter = global::ViewModels.ViewModelService.ToBlankViewModel(collection.ModelType);
            }
            catch (Exception e)
            {
                // After a logged failure DataPresenter stays null, and Caption and AutoName then
                // return empty strings.
                ServiceLog.Error(e);
            }

            _modelCollection.CollectionChanged += CollectionChanged;
            // Hooks the Model elements already present so that later property changes, such as the
            // Deleted flag, refresh DeletedCount; elements added later are hooked in
            // CollectionChanged.
            for (int i = 0; i < _modelCollection.Count; i++)
            {
                var model = _modelCollection[i] as Model;
                if (model != null)
                {
                    model.PropertyChanged += ModelChanged;
                }
            }
        }

        protected void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (string propertyName in PropertiesArray)
            {
                OnPropertyChanged(propertyName);
            }
            // e is null when this is called from ModelChanged; in that case only the notifications
            // are raised.
            if (e != null)
            {
                if (e.NewItems != null)
                {
                    foreach (Model relatedModel in e.NewItems.OfType<Model>())
                    {
                        relatedModel.PropertyChanged += ModelChanged;
                    }
                }

                if (e.OldItems != null)
                {
                    // Unhooks removed elements so that they stop triggering notifications.
                    foreach (Model relatedModel in e.OldItems.OfType<Model>())
                    {
                        relatedModel.PropertyChanged -= ModelChanged;
                    }
                }
            }
        }

        protected void ModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any tracked model, whatever the property, raises all three
            // notifications.
            CollectionChanged(null, null);
        }
    }
}
