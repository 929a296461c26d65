/*
 * Base for report worksheets whose rows come from items of type T: subclasses supply the
 * extraction, default order, columns, rows and title. GetItemsFromSet runs the extraction, records
 * the item count, then orders the items by the project's saved sort settings from SortManager,
 * falling back to the subclass's DefaultOrder. Sort reads Report.DefaultSortings, so Report must
 * be assigned before items are fetched unless OriginalOrder is set. Subclasses can override
 * MediaTag to choose which stored sort applies to node and bookmark sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Analytics;
using Data.Files;
using Data.Models;
using Logic.Services.Project;
using Logic.Services.Reports;
using ReportBase;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Worksheets;
using Services;
using Services.Logger;
using Services.Trace;
using Services.Translation;

namespace Reports.NewExcelReport.Infra
{
    public abstract class ModelSheet<T> : IModelSheet
    {
        /// <summary>
        /// Gets or sets the custom sort function.
        /// </summary>
        /// <value>The custom sort function.</value>
        public System.Func<IEnumerable<T>, IEnumerable<T>> CustomSortFunction { get; private set; }

        public abstract System.Func<Set, IEnumerable<T>> ExtractionFunction { get; }
        public abstract IEnumerable<T> DefaultOrder(IEnumerable<T> items);
        public abstract IEnumerable<IModelColumn> GetColumns();
        public abstract IEnumerable<IModelRow> GetRows(Set set);
        public NewExcelReport Report { get; set; }
        public abstract bool HasContent(Set set);
        public abstract string Title { get; }
        public int ItemsCount { get; private set; }
        /// <summary>
        /// When true, GetItemsFromSet returns the extracted items untouched, skipping both saved
        /// sorts and DefaultOrder.
        /// </summary>
        public bool OriginalOrder { get; set; }
        public int SheetNumber
        {
            get;
            // Starts at 0 from the constructor; only subclasses can change it.
            protected set;
        }

        #region constructor
        /// <summary>
        /// Defaults to sorted output, so saved or default sorting applies.
        /// </summary>
        protected ModelSheet() : this(false)
        {
        }
        protected ModelSheet(bool originalOrder)
        {
            OriginalOrder = originalOrder;
            SheetNumber = 0;
        }
        #endregion constructor
        protected IEnumerable<T> GetItemsFromSet(Set set)
        {
            var items = ExtractionFunction(set);
            // Counted before sorting; this enumerates the extraction once, and the returned
            // sequence may enumerate it again.
            ItemsCount = items.Count();

            
            try
            {
                // No sort lookup happens here, so CustomSortFunction keeps whatever an earlier
                // call set.
                if (OriginalOrder)
                    return items;

                // Kept in CustomSortFunction so callers can see which saved sort was applied;
                // stays null when default sorting is used.
                CustomSortFunction = Sort(set.Project.Guid, typeof(T));
                // Sorting is deferred LINQ, so failures in key selectors surface on enumeration,
                // outside this try block.
                return CustomSortFunction == null ? DefaultOrder(items) : CustomSortFunction(items);
            }
            catch (Exception exception)
            {
                // The trace names only the item type, while the log records the stack trace rather
                // than the exception message.
                TraceService.Trace(TraceLevel.Error, string.Format("Excel report: sorting of {0} failed", typeof(T).Name));
                ServiceLog.Error(string.Format("Excel report, model sheet sorting error: {0}", exception.StackTrace));
                // On a sort failure the unsorted items are returned so the report still builds.
                return items;
            }

        }

        /// <summary>
        /// Null unless overridden; Sort passes it as the senior table for ExportedNode and
        /// EntityBookmark sheets, so the stored sort lookup depends on it.
        /// </summary>
        public virtual string MediaTag
        {
            get { return null; }
        }

        /// <summary>
        /// Gives an empty string for a field without content, otherwise the value's ToString().
        /// </summary>
        protected string Safe<TFieldType>(Data.Fields.Field<TFieldType> f)
        {
            if (!f.HasContent)
                return "";
            return f.Value.ToString();
        }

        private Func<IEnumerable<T>, IEnumerable<T>> Sort(Guid projectGuid, Type modelType)
        {
            // Returning null makes GetItemsFromSet fall back to DefaultOrder.
            if (Report.DefaultSortings)
                return null;

            // These compare exact types, so at most one flag is true and subclasses of these types
            // match none.
            bool isNode = modelType == typeof(ExportedNode);
            bool isBookMark = modelType == typeof(EntityBookmark);
            bool isEmail = modelType == typeof(AnalyticsActivityEmail);
            bool isTimeLine = modelType == typeof(TimeLineModel);

            System.Func<IEnumerable<T>, IEnumerable<T>> sortAscending = null;
            System.Func<IEnumerable<T>, IEnumerable<T>> sortDescending = null;

            string seniorTable = null;
            // Stored sorts for exported nodes are looked up under Node, so the table type is
            // switched below while modelType stays ExportedNode.
            Type tableType = modelType;

            if (isNode)
            {
                seniorTable = MediaTag;
                tableType = typeof (Node);
            }
            else if (isBookMark)
            {
                seniorTable = MediaTag;
                tableType = typeof(EntityBookmark);
            }
            else if (isEmail)
            {
                // Email sort settings are stored per account name, taken only from an
                // AnalyticsEmailsSheet.
                var AnalyticsEmailsSheet = this as AnalyticsEmailsSheet;
                if (AnalyticsEmailsSheet != null)
                {
                    seniorTable = AnalyticsEmailsSheet.AccountName;
                }
            }

            // Timeline sorts come from their own store, so seniorTable and tableType play no part
            // here.
            if (isTimeLine)
            {
               
                // For example, a first description with SortOrder "Ascending" and some
                // TimeLineField orders items by that field's value, lowest first.
                var sortings = SortManager.GetTimeLineSortDescriptions(projectGuid);
                if (sortings != null && sortings.Count() > 0)
                {
                    // Only the first saved sort description is used; the comparison ignores case.
                    if (sortings[0].SortOrder.ToLower() == "ascending")
                    {
                        // Non-timeline items sort with a null key, which orders them before all
                        // others ascending.
                        return sortAscending ?? (sortAscending = (items) => items.OrderBy(o => ((o is TimeLineModel) ? (object)(o as TimeLineModel).GetTimeLineFieldValue(sortings[0].TimeLineField) : null)));
                    }
                    else
                    {
                        return sortDescending ?? (sortDescending = (items) => items.OrderByDescending(o => ((o is TimeLineModel) ? (object)(o as TimeLineModel).GetTimeLineFieldValue(sortings[0].TimeLineField) : null)));
                    }
                }
                // No saved timeline sort means default ordering.
                return null;
            }


            // Only the first returned description decides the sort; later ones are ignored.
            var sortInfo = SortManager.GetReportSortDescriptions(projectGuid, tableType, null, seniorTable);
            if (sortInfo != null && sortInfo.Count() > 0)
            {

                // Exported node properties live under Node, so "Name" becomes "Node.Name"; a name
                // already containing "Node." is left as is.
                string propertyName = isNode ? (sortInfo[0].PropertyName.IndexOf("Node.", StringComparison.OrdinalIgnoreCase) >= 0 ? sortInfo[0].PropertyName : string.Format("Node.{0}", sortInfo[0].PropertyName)) : sortInfo[0].PropertyName;

                // When the possibly dotted property path resolves on the model type, items are
                // ordered by the value read along that path for each item.
                if (SortManager.MultiplePropertyExists(modelType, propertyName))
                {
                    // Any order string other than "ascending", in any case, sorts descending.
                    if (sortInfo[0].SortOrder.ToLower() == "ascending")
                    {
                        return sortAscending ?? (sortAscending = (items) => items.OrderBy(m => SortManager.OrderByMultiLevelPropertyNonGeneric(propertyName, m)));
                    }
                    else
                    {
                        return sortDescending ?? (sortDescending = (items) => items.OrderByDescending(m => SortManager.OrderByMultiLevelPropertyNonGeneric(propertyName, m)));
                    }
                }
                else if (modelType == typeof(Chat))
                {
                    // Chat counts are computed from messages, not read from a property path, so
                    // they get dedicated key selectors.
                    switch (propertyName)
                    {
                        case "AttachmentCount":
                            if (sortInfo[0].SortOrder.ToLower() == "ascending")
                            {
                                // For example, a chat with two messages holding 1 and 3
                                // attachments gets key 4; non-Chat items get key 0.
                                return (items) => items.OrderBy(c =>
                                    ((c as Chat) == null ? 0 :
                                    (c as Chat).Messages.Sum(m => m.Attachments.Count)));
                            }
                            else
                            {
                                return (items) => items.OrderByDescending(c =>
                                    ((c as Chat) == null ? 0 :
                                    (c as Chat).Messages.Sum(m => m.Attachments.Count)));
                            }
                        // Counts the messages whose Position has content, so a chat with three
                        // messages, two located, gets key 2.
                        case "LocationsCount":
                            if (sortInfo[0].SortOrder.ToLower() == "ascending")
                            {
                                return (items) => items.OrderBy(c =>
                                    ((c as Chat) == null ? 0 :
                                    (c as Chat).Messages.Count(m => m.Position.HasContent)));
                            }
                            else
                            {
                                return (items) => items.OrderByDescending(c =>
                                    ((c as Chat) == null ? 0 :
                                    (c as Chat).Messages.Count(m => m.Position.HasContent)));
                            }
                    }
                }
               
            }
            // Any other property name, or no saved description, falls through to null and thus to
            // DefaultOrder.
            return null;
        }

        private static string GetFieldValue(Data.Fields.IField field)
        {
            return string.Empty;
        }
    }
}
