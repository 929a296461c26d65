/*
 * Turns collections of data models into table data for the grid. Each binder wraps the models in
 * view models through ModelVMFactory and looks up a named TableLayout through LayoutService. It
 * then packs layout, view models, an optional double-click action and an optional category into a
 * TableData stamped with the project Guid. Fixed-layout binders throw when their layout is absent,
 * while BindTable generates a default layout from the model type instead. Two type-keyed
 * registries let CreateTable and CreateRow build specialised Table or Row objects, falling back to
 * ModelTable and ModelRow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Data.Models;
using Data.Store;
using Logic;
using Presentation.DataBinding.Models.Custom;

using Presentation.DataBinding.DataFiles;
using Presentation.ProjectTree;
using Presentation.Services.Layout;
using Presentation.Workspace.Command;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelPresenter.FactoryVM;
using WPFComponents.WPFGrid;
using Components.TableView.Model;

namespace Presentation.DataBinding.Models
{
    /// <summary>
    /// A static class that parses Models to ModelVMs and adds them to a grid.
    /// </summary>
    public static class ModelBinder
    {
        /// <summary>
        /// Layout names passed to LayoutService.GetModelLayoutByName; the timeline binder and each
        /// analytics binder look up one of these.
        /// </summary>
        public const string TIMELINE_LAYOUTNAME = "TimeLine";
        public const string MAPLOCATIONS_LAYOUTNAME = "MapLocations";
        public const string GROUPEDTIMELINE_LAYOUTNAME = "GroupedTimeLine";
        public const string ANALYTICS_ACTIVITY_LAYOUTNAME = "AnalyticsActivity";

        /// <summary>
        /// The dotted names select the sub-layouts of the filter, phones, emails and other
        /// analytics tables, each bound by its own method below.
        /// </summary>
        public const string ANALYTICS_ACTIVITY_FILTER_LAYOUTNAME = "AnalyticsActivity.Filter";

        public const string ANALYTICS_ACTIVITY_PHONES_LAYOUTNAME = "AnalyticsActivity.Phones";

        public const string ANALYTICS_ACTIVITY_EMAILS_LAYOUTNAME = "AnalyticsActivity.Emails";

        public const string ANALYTICS_ACTIVITY_OTHER_LAYOUTNAME = "AnalyticsActivity.Other";

        /// <summary>
        /// Binds the models to a WPFGrid component for presentation.
        /// </summary>	
        public static ITableData BindModelsTable(IList modelCollection, string layout, Guid projectGuid)
        {
            // The layout comes straight from the caller's name, so an unknown name surfaces as the
            // exception below rather than as a table.
            var models = ModelVMFactory.WrapBaseModels(modelCollection);
            var modelLayout = LayoutService.GetModelLayoutByName(layout);

            // Fails at once with the requested name in the message instead of constructing a
            // TableData around a null layout.
            if (modelLayout == null)
            {
                throw new ArgumentException(string.Format("Missing table layout: {0}", layout));
            }

            // These tables get no double-click action and no category, hence the two nulls.
            return new TableData<ModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        /// <summary>
        /// Binds the models to a locations WPFGrid component 
        /// </summary>	
        public static ITableData BindModelsTable(IList<Model> modelCollection, string layout, Guid projectGuid)
        {
            // Same flow as the IList overload, for callers holding a typed list of Model.
            var models = ModelVMFactory.WrapBaseModels(modelCollection);
            var modelLayout = LayoutService.GetModelLayoutByName(layout);

            if (modelLayout == null)
            {
                throw new ArgumentException(string.Format("Missing table layout: {0}", layout));
            }

            return new TableData<ModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        /// <summary>
        /// Binds the locationmodels to a locations WPFGrid component 
        /// </summary>	
        public static ITableData BindLocationsTable(IList<Model> modelCollection, string layout, Guid projectGuid)
        {
            // Only the wrapping differs from BindModelsTable: location models get their wrappers
            // from WrapLocationModels.
            var models = ModelVMFactory.WrapLocationModels(modelCollection);
            var modelLayout = LayoutService.GetModelLayoutByName(layout);

            if (modelLayout == null)
            {
                throw new ArgumentException(string.Format("Missing table layout: {0}", layout));
            }

            return new TableData<ModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        /// <summary>
        /// Binds the models to a timeline WPFGrid component for presentation.
        /// </summary>	
        public static ITableData BindTimelineTable(IList<Model> modelCollection, Guid projectGuid)
        {
            var models = ModelVMFactory.WrapTimelineModels(modelCollection);
            // The layout name is fixed, so callers cannot choose another layout for the timeline.
            var modelLayout = LayoutService.GetModelLayoutByName(TIMELINE_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of timeline");
            }

            return new TableData<TimeLineModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        /// <summary>
        /// Binds any model type without needing a stored layout. The layout is looked up by the
        /// type's simple name, e.g. type HexBookmark looks for a layout named "HexBookmark". If
        /// none exists, one is generated from the type.
        /// </summary>
        public static ITableData BindTable(IList modelCollection, Type modelType, Guid projectId)
        {
            var models = ModelVMFactory.WrapModels(modelCollection, modelType);
            var layout = LayoutService.GetModelLayoutByName(modelType.Name);
            // A CategorizedModelCollection contributes its field and category names as a
            // TableCategory; any other collection leaves the category null.
            var collection = modelCollection as CategorizedModelCollection;
            var category = collection != null ? new TableCategory(collection.FieldName, collection.CategoryName) : null;

            // Null for every type except HexBookmark.
            var mouseDoubleClick = GetMouseDoubleClickAction(modelType);

            if (layout != null)
            {
                return new TableData<ModelVM>(layout, models, mouseDoubleClick, category) { ProjectGuid = projectId };
            }

            // Fallback layout: the shared default model columns come first, followed by the
            // columns ModelLayoutCreator derives from the type.
            var columns = ColumnDescriptor.GetModelDefaultColumns();
            columns.AddRange(ModelLayoutCreator.GetDefaultColumnsLayoutFromType(modelType));

            // The generated layout is named after the type, matching the name a stored layout
            // would have been found under.
            layout = new TableLayout(modelType.Name, null);
            layout.Columns.AddRange(columns);

            return new TableData<ModelVM>(layout, models, mouseDoubleClick, category) { ProjectGuid = projectId };
        }

        /// <summary>
        /// Same as the overload above, but the model type and the project Guid come from the
        /// collection itself, the Guid through its DataStore's ProjectState.
        /// </summary>
        public static ITableData BindTable(IModelCollection modelCollection)
        {
            var models = ModelVMFactory.WrapModels(modelCollection);
            var layout = LayoutService.GetModelLayoutByName(modelCollection.ModelType.Name);
            var collection = modelCollection as CategorizedModelCollection;
            var category = collection != null ? new TableCategory(collection.FieldName, collection.CategoryName) : null;

            var mouseDoubleClick = GetMouseDoubleClickAction(modelCollection.ModelType);

            if (layout != null)
            {
                return new TableData<ModelVM>(layout, models, mouseDoubleClick, category) { ProjectGuid = modelCollection.DataStore.ProjectState.Guid };
            }

            var columns = ColumnDescriptor.GetModelDefaultColumns();
            columns.AddRange(ModelLayoutCreator.GetDefaultColumnsLayoutFromType(modelCollection.ModelType));

            layout = new TableLayout(modelCollection.ModelType.Name, null);
            layout.Columns.AddRange(columns);

            return new TableData<ModelVM>(layout, models, mouseDoubleClick, category) { ProjectGuid = modelCollection.DataStore.ProjectState.Guid };
        }

        /// <summary>
        /// Returns the action for a double-clicked row, or null. The check is exact type equality,
        /// so only HexBookmark itself gets an action, not subclasses. That action opens the
        /// bookmark's source at its offset through OpenRangeCommand.
        /// </summary>
        internal static Action<ModelVM> GetMouseDoubleClickAction(Type type)
        {
            if (type == typeof(HexBookmark))
            {
                return modelVM =>
                {
                    var bookmark = modelVM.Data as HexBookmark;

                    var openRange = new OpenRangeCommand(bookmark.Source.Value, bookmark.Offset.Value);
                    openRange.Run();
                };
            }
            return null;
        }

        /// <summary>
        /// A factory registered for the collection's exact ModelType builds the table; otherwise a
        /// plain ModelTable is returned.
        /// </summary>
        internal static Table CreateTable(IModelCollection modelCollection)
        {
            ModelCollectionFactory factory;

            if (!_modelCollectionTypes.TryGetValue(modelCollection.ModelType, out factory))
                return new ModelTable(modelCollection);

            return factory(modelCollection);
        }

        /// <summary>
        /// The lookup uses the model's runtime type, so a subclass of a registered type gets a
        /// plain ModelRow unless registered itself.
        /// </summary>
        internal static Row CreateRow(Model model, IEnumerable<PropertyInfo> properties)
        {
            ModelFactory factory;

            if (!_modelTypes.TryGetValue(model.GetType(), out factory))
                return new ModelRow(model, properties);

            return factory(model, properties);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the type already has a factory, so each
        /// model type can be registered only once.
        /// </summary>
        public static void AddModelFactory(Type modelType, ModelFactory factory)
        {
            _modelTypes.Add(modelType, factory);
        }

        /// <summary>
        /// Registries keyed by exact Type, read by CreateTable and CreateRow. Dictionary provides
        /// no locking of its own.
        /// </summary>
        private static readonly Dictionary<Type, ModelCollectionFactory> _modelCollectionTypes = new Dictionary<Type, ModelCollectionFactory>();
        private static readonly Dictionary<Type, ModelFactory> _modelTypes = new Dictionary<Type, ModelFactory>();


        /// <summary>
        /// Signatures of the factories held in the registries above.
        /// </summary>
        public delegate Table ModelCollectionFactory(IModelCollection modelCollection);

        public delegate Row ModelFactory(Model model, IEnumerable<PropertyInfo> properties);

        /// <summary>
        /// Runs before any member of ModelBinder is first used, so CreateRow already sees the
        /// HexBookmark row factory on its first call.
        /// </summary>
        static ModelBinder()
        {
            AddModelFactory(typeof(HexBookmark), (model, properties) => new BookmarkRow(model, properties));
        }


        /// <summary>
        /// Analytics
        /// </summary>
        public static ITableData BindAnalyticsActivityTable(Guid projectGuid,
                    IEnumerable<AnalyticsActivityModelVM> models)
        {
            // Unlike the binders above, the analytics binders receive ready-made view models and
            // only attach the layout and the project Guid.
            var modelLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity");
            }

            return new TableData<AnalyticsActivityModelVM>(modelLayout, models, null, null)
            {ProjectGuid = projectGuid};
        }

        /// <summary>
        /// Reuses AnalyticsActivityModelVM with a different layout than the activity table above.
        /// </summary>
        public static ITableData BindAnalyticsActivityFilterTable(Guid projectGuid,
                    IEnumerable<AnalyticsActivityModelVM> models)
        {
            var modelLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_FILTER_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity filter");
            }

            return new TableData<AnalyticsActivityModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        /// <summary>
        /// Phones, emails and other each pair their own view-model type with their own layout name.
        /// </summary>
        public static ITableData BindAnalyticsActivityPhonesTable(Guid projectGuid,
                    IEnumerable<AnalyticsActivityPhoneModelVM> models)
        {
            var modelLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_PHONES_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            return new TableData<AnalyticsActivityPhoneModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        public static ITableData BindAnalyticsActivityEmailsTable(Guid projectGuid,
                   IEnumerable<AnalyticsActivityEmailModelVM> models)
        {
            var modelLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_EMAILS_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            return new TableData<AnalyticsActivityEmailModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

        public static ITableData BindAnalyticsActivityOtherTable(Guid projectGuid,
                   IEnumerable<AnalyticsActivityOtherModelVM> models)
        {
            var modelLayout = LayoutService.GetModelLayoutByName(ANALYTICS_ACTIVITY_OTHER_LAYOUTNAME);

            if (modelLayout == null)
            {
                throw new ArgumentException("Missing table layout of analytics activity phones ");
            }

            return new TableData<AnalyticsActivityOtherModelVM>(modelLayout, models, null, null)
            {
                ProjectGuid = projectGuid
            };
        }

    }

}
