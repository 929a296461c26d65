/*
 * Turns model collections into grid tables. Each Bind method wraps the models in view models
 * through ModelVMFactory, looks up a named layout from LayoutService and returns a TableData
 * stamped with the project's Guid. When no named layout exists, BindTable builds a layout from
 * default columns plus columns taken from the model type, and it adds a double-click action and a
 * category when these exist. A second path builds Components.TableView tables and rows: it checks
 * two static factory registries keyed by type and falls back to ModelTable and ModelRow.
 * ModelTable keeps its rows in step with its collection through change events until it is
 * disposed, and ModelCell appends a field's content to the project's document when the cell is
 * selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

using Utils.Collections;

using WPFComponents.ModelPresenter;
using WPFComponents.ModelPresenter.FactoryVM;
using WPFComponents.WPFGrid;
using WPFComponents.Services.Layout;
using WPFComponents.DataBinding.Models.Custom;
using WPFComponents.ProjectTree;
using WPFComponents.Properties;
using WPFComponents.DataControllers;
using WPFComponents.Services.Document;
using WPFComponents.Workspace.Command;

using Common.Resources;

using Data;
using Data.Models;
using Data.Models.LocationModels;
using Data.Store;

using Infrastructure;

using Components.TableView.Model;

namespace WPFComponents.DataBinding.Models
{
    public static class ModelBinder
    {
        #region Layouts
        public const string TIMELINE_LAYOUTNAME = "TimeLine";
        public const string MAPLOCATIONS_LAYOUTNAME = "MapLocations";
        public const string GROUPEDTIMELINE_LAYOUTNAME = "GroupedTimeLine";

        public const string ANALYTICS_ACTIVITY_LAYOUTNAME = "AnalyticsActivity";
        /// <summary>
        /// Each analytics sub-layout name is the base name plus a suffix, so this one is
        /// "AnalyticsActivity.Filter".
        /// </summary>
        public const string ANALYTICS_ACTIVITY_FILTER_LAYOUTNAME = ANALYTICS_ACTIVITY_LAYOUTNAME + ".Filter";
        public const string ANALYTICS_ACTIVITY_PHONES_LAYOUTNAME = ANALYTICS_ACTIVITY_LAYOUTNAME + ".Phones";
        public const string ANALYTICS_ACTIVITY_EMAILS_LAYOUTNAME = ANALYTICS_ACTIVITY_LAYOUTNAME + ".Emails";
        public const string ANALYTICS_ACTIVITY_OTHER_LAYOUTNAME = ANALYTICS_ACTIVITY_LAYOUTNAME + ".Other";

        #endregion

        /// <summary>
        /// Keyed by a collection's ModelType; CreateTable uses the matching factory when there is
        /// one and builds a ModelTable otherwise.
        /// </summary>
        private static readonly Dictionary<Type, ModelCollectionFactory> _modelCollectionTypes = new Dictionary<Type, ModelCollectionFactory>();
        /// <summary>
        /// Keyed by a model's exact runtime type and read by CreateRow; AddModelFactory adds
        /// entries, and the static constructor adds the first one.
        /// </summary>
        private static readonly Dictionary<Type, ModelFactory> _modelTypes = new Dictionary<Type, ModelFactory>();

        /// <summary>
        /// Runs once, before any member of ModelBinder is first used, so CreateRow already returns
        /// BookmarkRow for HexBookmark models.
        /// </summary>
        static ModelBinder()
        {
            AddModelFactory(typeof(HexBookmark), (model, properties) => new BookmarkRow(model, properties));
        }

        #region Binders
        /// <summary>
        /// Wraps an untyped list through ModelVMFactory, then throws ArgumentException naming the
        /// layout if LayoutService has no layout by that name.
        /// </summary>
        public static WPFGrid.ITableData BindModelsTable(IList modelCollection, string layout, Guid projectGuid)
        {
            IList<ModelVM> modelVMs = ModelVMFactory.WrapBaseModels(modelCollection);

            var tableLayout = LayoutService.GetModelLayoutByName(layout);
            if (tableLayout == null)
            {
                throw new ArgumentException(string.Format("Missing table layout: {0}", layout));
            }

            var table = new TableData<ModelVM>(tableLayout, modelVMs)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Follows the same steps as the IList overload; the compiler picks this one when the
        /// argument's static type is IList&lt;Model&gt;.
        /// </summary>
        public static WPFGrid.ITableData BindModelsTable(IList<Model> modelCollection, string layout, Guid projectGuid)
        {
            IList<ModelVM> modelVMs = ModelVMFactory.WrapBaseModels(modelCollection);

            var tableLayout = LayoutService.GetModelLayoutByName(layout);

            if (tableLayout == null)
            {
                throw new ArgumentException(string.Format("Missing table layout: {0}", layout));
            }

            var table = new TableData<ModelVM>(tableLayout, modelVMs)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// The layout is looked up before wrapping and is passed to TableData exactly as returned,
        /// with no null check in this method.
        /// </summary>
        public static WPFGrid.ITableData BindLocationsTable(IList<Location> modelCollection, string layout, Guid projectGuid)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(layout);

            var modelVMs = ModelVMFactory.WrapLocationModels(modelCollection);

            var table = new TableData<LocationModelVM>(tableLayout, modelVMs)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Always uses the fixed "TimeLine" layout with timeline view models, and throws when that
        /// layout is missing.
        /// </summary>
        public static ITableData BindTimelineTable(IList<Model> modelCollection, Guid projectGuid)
        {
            var timeLineVMs = ModelVMFactory.WrapTimelineModels(modelCollection);

            var tableLayout = LayoutService.GetModelLayoutByName(ModelBinder.TIMELINE_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of timeline");
            }

            var table = new TableData<TimeLineModelVM>(tableLayout, timeLineVMs)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }


        public static WPFGrid.ITableData BindTable(IList modelCollection, Type modelType, Guid projectId)
        {
            // A Location list goes to BindLocationsTable, which uses the type name "Location" as
            // the layout name; a list that is not an IList<Location> falls through to the general
            // path.
            if (modelType == typeof(Location))
            {
                var locations = modelCollection as IList<Location>;
                if (locations != null)
                {
                    return BindLocationsTable(locations, modelType.Name, projectId);
                }
            }

            // Looked up by the type's short Name, so typeof(HexBookmark) looks for "HexBookmark";
            // unlike the other binders, a null result here is not an error.
            var tableLayout = LayoutService.GetModelLayoutByName(modelType.Name);

            var modelVmCollection = ModelVMFactory.WrapModels(modelCollection, modelType);
            // Only a CategorizedModelCollection supplies a category, built from its FieldName and
            // CategoryName; any other list gets null.
            var catCollection = modelCollection as CategorizedModelCollection;
            var category = catCollection == null ? null : new TableCategory(catCollection.FieldName, catCollection.CategoryName);
            var doubleClick = GetMouseDoubleClickAction(modelType);
            if (tableLayout != null)
            {
                return new TableData<ModelVM>(tableLayout, modelVmCollection, doubleClick, category)
                {
                    ProjectGuid = projectId
                };
            }

            // With no named layout, the columns are the default model columns followed by columns
            // derived from the type, under a new layout named after the type.
            var columns = ColumnDescriptor.GetModelDefaultColumns();
            columns.AddRange(DataBinding.DataFiles.ModelLayoutCreator.GetDefaultColumnsLayoutFromType(modelType));

            tableLayout = new ModelPresenter.TableLayout(modelType.Name, null);
            tableLayout.Columns.AddRange(columns);

            return new TableData<ModelVM>(tableLayout, modelVmCollection, doubleClick, category) { ProjectGuid = projectId };
        }

        /// <summary>
        /// Only HexBookmark gets an action: it opens the bookmark's Source at its Offset through
        /// OpenRangeCommand; every other type gets null.
        /// </summary>
        internal static Action<ModelVM> GetMouseDoubleClickAction(Type type)
        {
            if (type == typeof(HexBookmark))
            {
                return delegate (ModelVM modelVM)
                {
                    var bookmark = modelVM.Data as HexBookmark;

                    OpenRangeCommand cmd = new OpenRangeCommand(bookmark.Source.Value, bookmark.Offset.Value);
                    cmd.Run();
                };
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Uses the factory registered for the collection's ModelType if present; otherwise a
        /// ModelTable, which subscribes to the collection's changes.
        /// </summary>
        internal static Table CreateTable(IModelCollection modelCollection)
        {
            ModelCollectionFactory factory;
            return _modelCollectionTypes.TryGetValue(modelCollection.ModelType, out factory)
                ? factory(modelCollection)
                : new ModelTable(modelCollection);
        }

        /// <summary>
        /// Matches on model.GetType(), so a factory registered for a base type is not used for its
        /// subclasses; models with no match get a ModelRow.
        /// </summary>
        internal static Row CreateRow(Model model, IEnumerable<PropertyInfo> properties)
        {
            ModelFactory factory;

            return _modelTypes.TryGetValue(model.GetType(), out factory) ? factory(model, properties) : new ModelRow(model, properties);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the type already has a factory, so each type
        /// can be registered only once, and HexBookmark is already taken.
        /// </summary>
        public static void AddModelFactory(Type modelType, ModelFactory factory)
        {
            _modelTypes.Add(modelType, factory);
        }

        /// <summary>
        /// Builds the Table for a whole collection; CreateTable looks it up by the collection's
        /// ModelType.
        /// </summary>
        public delegate Table ModelCollectionFactory(IModelCollection modelCollection);

        /// <summary>
        /// Builds one row from a model and the field properties to show as columns.
        /// </summary>
        public delegate Components.TableView.Model.Row ModelFactory(Model model, IEnumerable<PropertyInfo> properties);

        /// <summary>
        /// The analytics binders share one pattern: a fixed layout name, an ArgumentException when
        /// that layout is missing, and a TableData over view models of the matching type.
        /// </summary>
        public static WPFGrid.ITableData BindAnalyticsActivityTable(Guid projectGuid, IEnumerable<AnalyticsActivityModelVM> models)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity");
            }

            var table = new TableData<AnalyticsActivityModelVM>(tableLayout, models)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Uses the "AnalyticsActivity.Filter" layout with the same activity view model type as the
        /// base activity table.
        /// </summary>
        public static WPFGrid.ITableData BindAnalyticsActivityFilterTable(Guid projectGuid, IEnumerable<AnalyticsActivityModelVM> models)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_FILTER_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity filter");
            }

            var table = new TableData<AnalyticsActivityModelVM>(tableLayout, models)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Uses the "AnalyticsActivity.Phones" layout with phone view models.
        /// </summary>
        public static WPFGrid.ITableData BindAnalyticsActivityPhonesTable(Guid projectGuid, IEnumerable<AnalyticsActivityPhoneModelVM> models)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_PHONES_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            var table = new TableData<AnalyticsActivityPhoneModelVM>(tableLayout, models)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Uses the "AnalyticsActivity.Emails" layout with email view models.
        /// </summary>
        public static WPFGrid.ITableData BindAnalyticsActivityEmailsTable(Guid projectGuid, IEnumerable<AnalyticsActivityEmailModelVM> models)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_EMAILS_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            var table = new TableData<AnalyticsActivityEmailModelVM>(tableLayout, models)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }

        /// <summary>
        /// Uses the "AnalyticsActivity.Other" layout with view models for the remaining activity.
        /// </summary>
        public static WPFGrid.ITableData BindAnalyticsActivityOtherTable(Guid projectGuid, IEnumerable<AnalyticsActivityOtherModelVM> models)
        {
            var tableLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_OTHER_LAYOUTNAME);
            if (tableLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            var table = new TableData<AnalyticsActivityOtherModelVM>(tableLayout, models)
            {
                ProjectGuid = projectGuid
            };

            return table;
        }
    }

    /// <summary>
    /// Remembers its model and field so that selecting the cell can append that field's content to
    /// the owning project's document.
    /// </summary>
    class ModelCell : Cell
    {
        public ModelCell(Model model, Data.Fields.IField field)
            : base(field)
        {
            Model = model;
            Field = field;
        }

        protected override void OnSelect(int multiValueIndex)
        {
            // Only a model in a collection that has a data store has a project to append to;
            // otherwise only the base selection runs.
            if (Model.ModelCollection != null && Model.ModelCollection.DataStore != null)
            {
                // The multi-value index picks which value of a multi-valued field is fetched; the
                // content is appended with DisplayMethod.Append under the owning project's Guid.
                DocumentService.AppendData(ModelsController.GetDataContents(Field, multiValueIndex, DisplayMethod.Append), Model.ModelCollection.DataStore.ProjectState.Guid);
            }

            // The base selection runs after the append in both cases.
            base.OnSelect(multiValueIndex);
        }

        private Model Model
        {
            get;
            set;
        }

        private Data.Fields.IField Field
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A checkbox-and-index table for one model collection; its rows mirror the collection's
    /// contents through change events.
    /// </summary>
    class ModelTable : Table
    {
        private readonly IModelCollection _modelCollection;
        private readonly List<PropertyInfo> _fieldProperties;

        public ModelTable(IModelCollection modelCollection)
        {
            CheckBoxes = true;
            Indecies = true;

            _modelCollection = modelCollection;

            // If a layout comes back, only field properties whose names match a layout column are
            // shown, kept in property order; otherwise every field property is shown.
            var layout = Services.TableLayout.TableLayoutService.AddLayout(_modelCollection.ModelType);
            if (layout != null)
            {
                var properties = Model.GetFieldProperties(modelCollection.ModelType);
                _fieldProperties = new List<PropertyInfo>(properties.Where(fp => layout.Columns.Any(c => c.Name == fp.Name)));
            }
            else
            {
                _fieldProperties = new List<PropertyInfo>(Model.GetFieldProperties(modelCollection.ModelType));
            }

            // Columns are built from _fieldProperties, so that list must be set first; rows come
            // from the collection's current contents before the change handler is attached.
            CreateColumns();
            AddRows(modelCollection);

            _modelCollection.CollectionChanged += OnModelCollectionChanged;

            // Adds resource images to the table's image list under fixed string keys.
            ImageList.Images.Add("FS_Intact", Resources.FS_Intact);
            ImageList.Images.Add("FS_Deleted", Resources.FS_Deleted);
            ImageList.Images.Add("FS_Unknown", Resources.FS_Unknown);
            ImageList.Images.Add("star_on", Resources.star_on);
            ImageList.Images.Add("star_off", Resources.star_off);
            ImageList.Images.Add("star_ron", Resources.star_ron);
            ImageList.Images.Add("star_16", Resources.star_yellow_16);
            ImageList.Images.Add("star_32", Resources.star_yellow_add_32);
        }

        /// <summary>
        /// Unsubscribes before the base disposal so the collection's event no longer holds a
        /// reference to this table.
        /// </summary>
        public override void Dispose()
        {
            _modelCollection.CollectionChanged -= OnModelCollectionChanged;
            base.Dispose();
        }

        public override IModelCollection GetCollection()
        {
            return _modelCollection;
        }

        /// <summary>
        /// Three fixed leading columns at positions 0 to 2 (an image column headed "*", a localized
        /// image column and a zero-width button column), then one string column per shown field
        /// property, then a 150-wide note column.
        /// </summary>
        private void CreateColumns()
        {
            Columns.Add(new Column("*") { ValueType = typeof(string), Type = ColumnType.Image, Width = 30, Position = 0 });
            Columns.Add(new Column(ResourceService.GetString("GlobalDel")) { ValueType = typeof(string), Type = ColumnType.Image, Width = 30, Position = 1 });
            Columns.Add(new Column(global::Layouts.ColumnButton.Name) { ValueType = typeof(string), Width = 0, Type = ColumnType.Button, Position = 2 });

            foreach (var fieldProperty in _fieldProperties)
            {
                Columns.Add(new Column(fieldProperty.Name) { ValueType = typeof(string) });
            }

            Columns.Add(new Column(ResourceService.GetString("EntityBookmarkBookmarkNote")) { ValueType = typeof(string), Type = ColumnType.Text, Width = 150 });
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddRows(e.NewItems);
            }

            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // If the removed batch is as large as the table, for example 3 items removed from
                // 3 rows, the matching rows are disposed and the list is cleared at once;
                // otherwise each model's row is found and removed.
                if (e.OldItems.Count == Rows.Count)
                {
                    ClearRows(e.OldItems);
                }
                else
                {
                    RemoveRows(e.OldItems);
                }
            }

            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no item lists, so the rows are rebuilt from the collection as it
                // now is.
                Rows.Clear();
                AddRows(_modelCollection);
            }

            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Old rows are removed and new rows are appended at the end, so a replaced item's
                // row moves to the bottom.
                RemoveRows(e.OldItems);
                AddRows(e.NewItems);
            }
        }

        /// <summary>
        /// Every item must be a Model; otherwise the cast in the foreach throws
        /// InvalidCastException.
        /// </summary>
        private void AddRows(IEnumerable models)
        {
            foreach (Model model in models)
            {
                Rows.Add(ModelBinder.CreateRow(model, _fieldProperties));
            }
        }

        /// <summary>
        /// For each model, scans the rows by reference and removes only the first match; the break
        /// stops the foreach before it can go on over a list that has just changed. Every row must
        /// be a ModelRow, or the cast in the foreach throws.
        /// </summary>
        private void RemoveRows(IEnumerable models)
        {
            foreach (Model model in models)
            {
                int i = 0;
                foreach (ModelRow row in Rows)
                {
                    if (row.Model == model)
                    {
                        row.Dispose();
                        Rows.RemoveAt(i);
                        break;
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Disposes each row that matches a removed model, then clears the list; rows are not
        /// removed during the loop, so the inner enumeration stays valid.
        /// </summary>
        private void ClearRows(IEnumerable models)
        {
            foreach (Model model in models)
            {
                foreach (ModelRow row in Rows)
                {
                    if (row.Model == model)
                    {
                        row.Dispose();
                    }
                }
            }

            Rows.Clear();
        }
    }
}
