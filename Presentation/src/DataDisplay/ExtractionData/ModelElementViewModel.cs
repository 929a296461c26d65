/*
 * Summarises one model collection for display: item count, deleted count, caption, icon and a
 * command that opens the collection as a document. The constructor builds a blank view model for
 * the collection's model type, which supplies the names and icon, and subscribes both to the
 * collection and to each Model already in it. A collection change or a model property change
 * raises notifications for Count, DeletedCount and ContainsData. Added models are subscribed and
 * removed ones unsubscribed, so the per-model handlers follow what the collection holds. The
 * present command is enabled only while the collection is non-empty.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Data;
using Data.Files;
using Data.Models;
using Data.Store;
using Data.ViewModels;
using Presentation.Services.Document;
using Presentation.Services.UIGlobalSearch;
using Presentation.ViewModels.Tasks.Services;
using Services.Logger;
using ViewModels;
using WPFComponents.Utils.MVVM;


namespace Presentation.DataDisplay.ExtractionData
{
    public class ModelElementViewModel : BaseViewModel, IModelElementViewModel
    {
        protected IModelCollection _modelCollection;
        /// <summary>
        /// Each instance gets a fresh guid in the protected constructor.
        /// </summary>
        protected Guid _id;

        #region Ctor

        /// <summary>
        /// The public constructor chains here, so the id and the command exist before the
        /// collection is attached; derived types can also start without a collection.
        /// </summary>
        protected ModelElementViewModel()
        {
            _id = Guid.NewGuid();
            PresentDataCommand = new ActionCommand(PresentData, CanPresentData);
        }
        public ModelElementViewModel(IModelCollection collection) : this()
        {
            _modelCollection = collection;
            try
            {
                // If building the blank view model fails, the error is logged and DataPresenter
                // stays null, so Caption and AutoName return empty strings.
                DataPresenter = ViewModelService.ToBlankViewModel(collection.ModelType);
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
            }
            _modelCollection.CollectionChanged += CollectionChanged;

            // Existing items are hooked up by index; entries that are not Model are skipped.
            for (int i = 0; i < _modelCollection.Count; i++)
            {
                Model model = _modelCollection[i] as Model;
                if (model != null)
                {
                    model.PropertyChanged += ModelChanged;
                }
            }
        }

        #endregion

        #region DataPresenter

        public virtual IViewModel DataPresenter { get; private set; }

        #endregion

        #region PresentDataCommand

        public virtual  ICommand PresentDataCommand { get; private set; }

        public virtual bool ContainsData
        {
            // Tied to the command's enabled state, so it is true exactly when Count > 0.
            get { return PresentDataCommand.CanExecute(null); }
        }
        public virtual int Count
        {
            get { return _modelCollection.Count; }
        }

        public virtual int DeletedCount
        {
            get { return
                _modelCollection.Cast<object>().Select(element => element as Model).Count(model => model != null && model.Deleted == DeletedState.Deleted);
            }
        }
        public virtual string Caption
        {
            get
            {
                string name = string.Empty;
                if (DataPresenter != null)
                {
                    name = DataPresenter.PluralName;
                }
                return name;
            }
        }

        public virtual string AutoName
        {
            get
            {
                string name = string.Empty;
                if (DataPresenter != null)
                {
                    var viewModelType = DataPresenter.GetType().BaseType;
                    //Special handling for shared viewmodels (generic viewmodels e.g DynamicTabViewModel<DataEvidence>
                    if (viewModelType == null)
                    {
                        return name;
                    }

                    // The first generic argument's type name is lower-cased; for example, an
                    // argument type named Contact yields "contact", and a non-generic base yields
                    // an empty string.
                    var genericArray = viewModelType.GetGenericArguments();
                    if (genericArray.Count() == 0)
                    {
                        return name;
                    }

                    name = genericArray[0].Name.ToLower();
                }
                return name;
            }
        }

        private void PresentData()
        {
            // Wraps the same collection in a documents object and opens it in the project owning
            // the collection's data store.
            DocumentService.Open(new UIGlobalSearchService.ModelsDocument(_modelCollection),
                                 _modelCollection.DataStore.ProjectState.Guid);
        }
        #endregion

        #region CanPresentData

        private bool CanPresentData()
        {
            return _modelCollection.Count > 0;
        }

        #endregion

        #region INamed Members

        public event EventHandler NameChanged;

        public string Name
        {
            get { return DataPresenter.PluralName;}
        }

        #endregion

        #region Public properties

        public virtual BitmapSource Icon
        {
            get { return DataPresenter.ClassIconSource; }
        }

        #endregion

        /// <summary>
        /// These properties depend on the collection's size or on the models' Deleted state, so
        /// they are re-announced together.
        /// </summary>
        private static readonly string[] PropertiesArray = {"Count", "DeletedCount", "ContainsData"};

        /// <summary>
        /// Notifications are raised before the null check, so ModelChanged can call this with null
        /// arguments only to refresh the counts.
        /// </summary>
        protected void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var prop in PropertiesArray)
            {
                OnPropertyChanged(prop);
            }
            if (e == null)
            {
                return;
            }
            if (e.NewItems != null)
            {
                // OfType filters out items that are not Model, so mixed collections do not throw
                // here.
                foreach (Model model in e.NewItems.OfType<Model>())
                {
                    model.PropertyChanged += ModelChanged;
                }
            }

            if (e.OldItems != null)
            {
                // Removed models are unsubscribed so that they no longer trigger refreshes for
                // this collection.
                foreach (Model model in e.OldItems.OfType<Model>())
                {
                    model.PropertyChanged -= ModelChanged;
                }
            }
        }

        /// <summary>
        /// Any model property change may alter the Deleted state, so all three dependent properties
        /// are refreshed.
        /// </summary>
        protected void ModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CollectionChanged(null, null);
        }
    }
}
