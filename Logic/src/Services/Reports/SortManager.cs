#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data.Models;
using Logic.Services.Project;
using Logic.Sessions;

#endregion

namespace Logic.Services.Reports
{
    public static class SortManager
    {
        private static readonly Dictionary<Guid, List<SortTableViewDescription>> ProjectSortings =
            new Dictionary<Guid, List<SortTableViewDescription>>();

        static SortManager()
        {
            ProjectService.ProjectClosed += OnProjectClosed;
        }

        /// <summary>
        /// Remove Sortings on ProjectClosed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnProjectClosed(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            RemoveAllSortings(e.ProjectState.Guid);
        }

        /// <summary>
        /// Remove all sortings of the project
        /// </summary>
        public static void RemoveAllSortings(Guid projectGuid)
        {
            if (ProjectSortings.ContainsKey(projectGuid))
                ProjectSortings.Remove(projectGuid);
        }

        #region Get

        /// <summary>
        /// Get List<SortTimeLineDescription> representing user defined sort orders.
        /// Each description describes field name and sort order (ascending/descending).
        /// Matching of field names and enumerators is done by comparing
        /// SortTableViewDescription.PropertyName and TimeLineFields enumerator field names 
        /// </summary>
        /// <param name="projectGuid">project Guid</param>
        /// <returns></returns>
        public static List<SortTimeLineDescription> GetTimeLineSortDescriptions(Guid projectGuid)
        {
            // Returns null rather than an empty list when the project has no stored sortings, so
            // callers must check for null. Entries are picked by the simple type name
            // "TimeLineModelVM", so a type of that name in any namespace matches.
            if (!ProjectSortings.ContainsKey(projectGuid))
                return null;
            /* Only descriptions what have Timeline model */
            var sortDescriptions = from s in ProjectSortings[projectGuid]
                                   where s.ModelType != null && s.ModelType.Name == "TimeLineModelVM"
                                   select s;
            var timeLines = new List<SortTimeLineDescription>();

            // Declared outside the loop; every case assigns it and the default case skips the
            // entry, so it is always set before the Add below.
            TimeLineFields field;
            // Output keeps the stored order, and property names without a TimeLineFields case are
            // dropped.
            foreach (var sortDescription in sortDescriptions)
            {
                switch (sortDescription.PropertyName)
                {
                    case "TL_TimeStamp":
                        field = TimeLineFields.TL_TimeStamp;
                        break;

                    case "TL_Description":
                        field = TimeLineFields.TL_Description;
                        break;

                    case "TL_Direction":
                        field = TimeLineFields.TL_Direction;
                        break;

                    case "TL_Party":
                        field = TimeLineFields.TL_Party;
                        break;

                    case "TL_Attachments":
                        field = TimeLineFields.TL_Attachments;
                        break;

                    case "TL_Position":
                        field = TimeLineFields.TL_Position;
                        break;

                    default:
                        continue;
                }

                timeLines.Add(new SortTimeLineDescription
                                  {
                                      TimeLineField = field,
                                      SortOrder = sortDescription.SortOrder
                                  });
            }

            return timeLines;
        }

        /// <summary>
        /// Get sort descriptions from user defined sort orders
        /// </summary>
        /// <param name="projectGuid">project guid</param>
        /// <param name="modelType">model type</param>
        /// <param name="categoryName">category name</param>
        /// <param name="categoryField">category field</param>
        /// <returns></returns>
        public static List<SortTableViewDescription> GetSortDescriptions(Guid projectGuid, Type modelType,
                                                                         string categoryName = null, string categoryField = null)
        {
            // All three keys must match exactly; a null categoryName or categoryField matches only
            // entries stored with null.
            if (!ProjectSortings.ContainsKey(projectGuid))
                return null;

            return (from s in ProjectSortings[projectGuid]
                    where (s.ModelType == modelType
                           && s.CategoryField == categoryField
                           && s.CategoryName == categoryName)
                    select s).ToList();
        }

        /// <summary>
        /// Get sort descriptions from user defined sort orders
        /// </summary>
        /// <param name="projectGuid">project guid</param>
        /// <param name="modelType">model type</param>
        /// <param name="categoryName">category name</param>
        /// <param name="categoryField">category field</param>
        /// <returns></returns>
        public static List<SortTableViewDescription> GetReportSortDescriptions(Guid projectGuid, Type modelType,
                                                                               string categoryName = null, string categoryField = null)
        {
            if (!ProjectSortings.ContainsKey(projectGuid))
                return null;

            // categoryField may match either the stored path or its last segment, e.g. stored
            // "MIME.ImageType" matches "ImageType". A null categoryField never matches through the
            // conversion, because the conversion yields an empty string, not null.
            return (from s in ProjectSortings[projectGuid]
                    where s.ModelType == modelType && (s.CategoryField == categoryField || categoryField == ConvertXPathToPropertName(s.CategoryField))
                          && s.CategoryName == categoryName
                    select s).ToList();
        }

        /// <summary>
        /// Get Ordered items from report
        /// </summary>
        /// <typeparam name="T">Type of data in IEnumerable</typeparam>
        /// <param name="projectGuid">current project guid</param>
        /// <param name="reportSortDescriptionsType">type used in GetReportSortDescriptions</param>
        /// <param name="items">items to be sorted</param>
        /// <returns></returns>
        public static IEnumerable<T> GetOrderedItems<T>(Guid projectGuid, Type reportSortDescriptionsType, IEnumerable<T> items) where T : class
        {
            /* Get current sort descriptions */
            var sorts = GetReportSortDescriptions(projectGuid, reportSortDescriptionsType, null, null);
            // Only the first matching description is applied; any later ones are ignored. The
            // result is a lazy query, so the property values are read each time it is enumerated.
            if (sorts != null && sorts.Count() > 0)
            {
                var desc = sorts[0];
                var propertyName = desc.PropertyName;
                // The chain is checked against the declared property types of
                // reportSortDescriptionsType. If it does not resolve, the items come back in their
                // original order.
                if (MultiplePropertyExists(reportSortDescriptionsType, propertyName))
                {
                    // SortOrder must not be null here. Any value other than "ascending", in any
                    // letter case, sorts descending. Items whose chain yields null get a null key,
                    // which sorts before every non-null key when ascending.
                    if (desc.SortOrder.ToLower() == "ascending")
                        return from m in items
                               orderby OrderByMultiLevelProperty(propertyName, m) ascending
                               select m;
                    return from m in items
                           orderby OrderByMultiLevelProperty(propertyName, m) descending
                           select m;
                }
            }
            return items;
        }

        /// <summary>
        /// Get list of all Sort descriptions for particular projectGuid
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <returns></returns>
        public static List<SessionSortingsInfo> GetSessionSortDescripions(Guid projectGuid)
        {
            if (!ProjectSortings.ContainsKey(projectGuid))
                return null;
            // Builds new SessionSortingsInfo objects, so changing the returned items leaves the
            // stored descriptions as they are.
            return (from s in ProjectSortings[projectGuid]
                    select new SessionSortingsInfo()
                               {
                                   CategoryField = s.CategoryField,
                                   CategoryName = s.CategoryName,
                                   ModelType = s.ModelType,
                                   PropertyName = s.PropertyName,
                                   SortOrder = s.SortOrder
                               })
                    .ToList();
        }

        #endregion Get

        #region Add/Remove

        /// <summary>
        /// Add new SortDescription in sortDescriptions list
        /// </summary>
        /// <param name="projectGuid">project guid</param>
        /// <param name="modelType">model type</param>
        /// <param name="propertyName">property name</param>
        /// <param name="sortOrder">Ascending, Descending</param>
        /// <param name="categoryName">category name</param>
        /// <param name="categoryField">category frield</param>
        public static void AddSortDescription(Guid projectGuid, Type modelType, string propertyName, string sortOrder,
                                              string categoryName, string categoryField)
        {
            // Upsert: each project keeps at most one entry per (ModelType, CategoryName,
            // CategoryField). A new property or order for the same table replaces the old one.
            var newSortDescription = new SortTableViewDescription()
                                         {
                                             ModelType = modelType,
                                             PropertyName = propertyName,
                                             CategoryField = categoryField,
                                             CategoryName = categoryName,
                                             SortOrder = sortOrder,
                                         };
            if (!ProjectSortings.ContainsKey(projectGuid))
            {
                ProjectSortings.Add(projectGuid, new List<SortTableViewDescription> { newSortDescription });
            }
            else
            {
                var list = ProjectSortings[projectGuid];
                foreach (var model in list)
                {
                    // propertyName is not part of the match, so sorting a table by a different
                    // column overwrites its previous sort column.
                    if (model.CategoryField == categoryField && model.CategoryName == categoryName &&
                        model.ModelType == modelType)
                    {
                        model.SortOrder = sortOrder;
                        model.PropertyName = propertyName;
                        return;
                    }
                }
                list.Add(newSortDescription);
            }
        }

        /// <summary>
        /// Remove sort for TimeLine property
        /// </summary>
        /// <param name="projectGuid">project guid</param>
        /// <param name="tagName">TimeLine property that is being removed</param>
        public static void RemoveSortDescription(Guid projectGuid, string tagName)
        {
            if (!ProjectSortings.ContainsKey(projectGuid))
                return;

            // Timeline sortings are the entries with null CategoryName and null ModelType; tagName
            // is compared with CategoryField.
            var itemsToRemove = from s in ProjectSortings[projectGuid].Select((model, index) => new { model, index })
                                where s.model.CategoryName == null && s.model.ModelType == null &&
                                      s.model.CategoryField == tagName
                                select s.index;
            // The query is lazy. The indices are copied into a list before any RemoveAt, so
            // removals cannot change the sequence being read.
            if (itemsToRemove.Count() == 0)
                return;

            var itemsToRemoveList = new List<int>();
            itemsToRemoveList.AddRange(itemsToRemove);
            // Removing from the highest index down keeps the lower indices valid. For example,
            // with matches at 1 and 3, removing 1 first would shift the old 3 to 2 and delete the
            // wrong entry.
            var orderedItems = from element in itemsToRemoveList orderby element descending select element;
            foreach (var item in orderedItems)
            {
                ProjectSortings[projectGuid].RemoveAt(item);
            }
        }

        /// <summary>
        /// Remove sort descriptions for ModelType, PropertyName, CategoryName and CategoryField
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <param name="modelType"></param>
        /// <param name="propertyName"></param>
        /// <param name="categoryName"></param>
        /// <param name="categoryField"></param>
        public static void RemoveSortDescription(Guid projectGuid, Type modelType, string propertyName,
                                                 string categoryName, string categoryField)
        {
            if (!ProjectSortings.ContainsKey(projectGuid))
                return;

            // Matching requires all four values to be equal. Null arguments match only stored
            // nulls.
            var itemsToRemove = from s in ProjectSortings[projectGuid].Select((model, index) => new {model, index})
                                where s.model.PropertyName == propertyName && s.model.CategoryName == categoryName &&
                                      s.model.CategoryField == categoryField && s.model.ModelType == modelType
                                select s.index;
            if (itemsToRemove.Count() == 0)
                return;

            var itemsToRemoveList = new List<int>();
            itemsToRemoveList.AddRange(itemsToRemove);
            var orderedItems = from element in itemsToRemoveList orderby element descending select element;
            foreach (var item in orderedItems)
            {
                ProjectSortings[projectGuid].RemoveAt(item);
            }
        }

        #endregion Add/Remove

        #region Property Helpers

        /// <summary>
        /// Convert from XPath to Property name
        /// Path generated from dataGrid for String fields is different from one we get from
        /// items (report) in dataGridState. We need to take last string after '.'
        /// 
        /// Example: XPath = MIME.ImageType
        ///          PropertyName = ImageType
        /// </summary>
        /// <param name="xPath"></param>
        /// <returns></returns>
        public static string ConvertXPathToPropertName(string xPath)
        {
            // Null or empty gives an empty string. Input without a dot comes back whole, and
            // "MIME.ImageType" gives "ImageType".
            if (string.IsNullOrEmpty(xPath))
                return string.Empty;
            var names = xPath.Split('.');
            return names.Last();
        }

        /// <summary>
        /// Test if type has property with full path
        /// </summary>
        /// <param name="type">type of item</param>
        /// <param name="propertyChain">full path</param>
        /// <returns></returns>
        public static bool MultiplePropertyExists(Type type, string propertyChain)
        {
            // propertyChain must not be null. The walk follows declared property types, not
            // runtime values, and uses the first public property with a matching name at each
            // step. A single-segment chain skips the loop and checks only the type itself.
            var propertyNames = propertyChain.Split('.');
            var lastName = propertyNames.Last();
            var newType = type;
            for (var i = 0; i < propertyNames.Count() - 1; i++)
            {
                var currentName = propertyNames[i];
                if (newType.GetProperties().Where(currentProperty => currentProperty.Name == currentName).Count() == 0)
                    return false;
                newType =
                    newType.GetProperties().Where(currentProperty => currentProperty.Name == currentName).First().PropertyType;
            }

            return newType.GetProperties().Where(p => p.Name == lastName).Count() > 0;
        }

        /// <summary>
        /// Get value of full path property
        /// </summary>
        /// <typeparam name="T">type of item</typeparam>
        /// <param name="propertyChain">full path</param>
        /// <param name="item">current item</param>
        /// <returns></returns>
        public static IComparable OrderByMultiLevelProperty<T>(string propertyChain, T item) where T : class
        {
            // The walk follows runtime types of the actual values, so it can reach properties that
            // MultiplePropertyExists cannot see. A missing intermediate segment or a null
            // intermediate value gives null. A missing last segment throws
            // InvalidOperationException, and a final value that is not IComparable throws
            // InvalidCastException.
            var propertyNames = propertyChain.Split('.');
            var lastName = propertyNames.Last();
            var properties = item.GetType().GetProperties();
            var currentObject = (object) item;
            for (var i = 0; i < propertyNames.Count() - 1; i++)
            {
                var currentName = propertyNames[i];
                if (properties.FirstOrDefault(currentProperty => currentProperty.Name == currentName) == null)
                    return null;
                currentObject =
                    properties.First(currentProperty => currentProperty.Name == currentName).GetValue(currentObject, null);
                if (currentObject == null)
                    return null;
                properties = currentObject.GetType().GetProperties();
            }

            return
                (IComparable)
                properties.First(currentProperty => currentProperty.Name == lastName).GetValue(currentObject, null);
        }

        // All the same as up but with non generic fields

        public static IComparable OrderByMultiLevelPropertyNonGeneric(string propertyChain, object item)
        {
            // Same walk as the generic version; item must not be null, because GetType is called
            // on it.
            var propertyNames = propertyChain.Split('.');
            var lastName = propertyNames.Last();
            var properties = item.GetType().GetProperties();
            var currentObject = item;
            for (var i = 0; i < propertyNames.Count() - 1; i++)
            {
                var currentName = propertyNames[i];
                if (properties.FirstOrDefault(currentProperty => currentProperty.Name == currentName) == null)
                    return null;
                currentObject =
                    properties.First(currentProperty => currentProperty.Name == currentName).GetValue(currentObject, null);
                if (currentObject == null)
                    return null;
                properties = currentObject.GetType().GetProperties();
            }

            return
                (IComparable)
                properties.First(currentProperty => currentProperty.Name == lastName).GetValue(currentObject, null);
        }

        #endregion
    }

    /// <summary>
    /// One stored table sort. SortOrder holds text such as "Ascending" or "Descending";
    /// GetOrderedItems compares it without regard to case.
    /// </summary>
    public class SortTableViewDescription
    {
        /// <summary>
        /// Model type
        /// </summary>
        public Type ModelType { get; set; }

        /// <summary>
        /// Property name
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Sort order
        /// </summary>
        public string SortOrder { get; set; }

        /// <summary>
        /// Cateogry name
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Cateogry field
        /// </summary>
        public string CategoryField { get; set; }

        /// <summary>
        /// Returns true is category filed is empty
        /// </summary>
        public bool IsCategorized
        {
            get
            {
                // True when CategoryField is null or empty.
                return string.IsNullOrEmpty(CategoryField);
            }
        }
    }

    ///<summary>
    /// Description for Timeline item sorting
    ///</summary>
    public class SortTimeLineDescription
    {
        /// <summary>
        /// Sort order
        /// </summary>
        public string SortOrder { get; set; }

        public TimeLineFields TimeLineField;
    }
}
