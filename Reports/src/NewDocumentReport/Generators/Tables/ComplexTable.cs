/*
 * Builds the report elements for a list of items. Each item gets a one-row table of the outer
 * columns. When an extract function returns children, the item's table is followed by an inner
 * table of those children. The inner table's columns come from a model table, which is chosen by
 * the runtime type of the first child. The inner columns are cached in _innerColumns and shared by
 * every later item, while the outer columns are evaluated once per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Helpers;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Structure.Utils;
using ReportBase;
using Data.Fields;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Structure;
using Services.Logger;
using Utils.Extensions;
using Data;
using Common.Resources;
using Reports.NewDocumentReport.Elements.Grids;
using Data.Models;
using ViewModels;

namespace Reports.NewDocumentReport.Generators.Tables
{
    /// <summary>
    /// Builds one table per item, each followed by an optional inner table of the extracted child
    /// items.
    /// </summary>
    class ComplexTable<T, TV>
    {
        public ComplexTable(params ITableColumn[] columns)
        {
            _columns = columns;
        }

        public bool IncludeTranslations { get; set; }
        public bool UseSimpleStructure { get; set; }

        /// <summary>
        /// Returns null when rep is not a StructureDocumentReport. Only the first item's table
        /// shows headers, and the following tables are marked NoHeaders.
        /// </summary>
        public IEnumerable<IElement> Generate(IEnumerable<T> data, Func<T, IEnumerable<TV>> extract, Report rep)
        {
            // This flag stays false only for the first loop pass. It is set before the item's
            // content is built, so a skipped first item still uses up the header slot.
            var tempNoHeader = false;
            var allElements = new List<IElement>();

            var report = rep as StructureDocumentReport;
            if (report == null) return null;

            var counterItem = 0;

            foreach (var item in data)
            {
				// A non-null PercentWidths sets the column widths of each outer table. Otherwise
				// the table uses its default layout.
				var categoryTable = PercentWidths != null
					? new TableElement(PercentWidths)
					{
						NotiFyProgressRow = true,
						NotifyMessage = ViewModelService.GetPluralName(typeof(T))
					}
					: new TableElement
					{
						NotiFyProgressRow = true,
						NotifyMessage = ViewModelService.GetPluralName(typeof(T))
					};

				categoryTable.Headers.AddRange(GenerateHeaders());
                // The counter column is looked up again for every item. Example: the third item in
                // data gets counter 2.
                var counterColumn = _columns.FirstOrDefault(c => c is CounterColumn) as CounterColumn;
                // The counter column is set to the item's zero-based position before its row is
                // built.
                if (counterColumn != null) counterColumn.SetCounter(counterItem++);

                if (tempNoHeader)
                    categoryTable.NoHeaders = true;

                tempNoHeader = true;
                var itemElements = GetItemElements(item);
                // An item whose columns fail is skipped. The column contents are built eagerly,
                // so exceptions from GetContent surface here.
                if (itemElements == null) continue;
                categoryTable.Add(new Row(itemElements));
                allElements.Add(categoryTable);

				#region Extracted elements
                if (extract != null)
                {
                    var extractedItems = extract(item);
                    // extract's result is enumerated several times, so it should be a materialized
                    // collection.
                    if(extractedItems.Count() != 0)
                    {
                        // The type of the first child picks the model table for the whole batch.
                        // When ModelTablesGenerator knows no table for that type, no inner table
                        // is emitted for this item.
                        IModelTable newContent = ModelTablesGenerator.GetModelTable(extractedItems.FirstOrDefault().GetType(), report);
                        if (newContent != null)
                        {
                            newContent.UseSimpleStructure = UseSimpleStructure;
                            newContent.IsInnerTable = true;
                            // Inner columns are computed once, from the first extracted batch.
                            // Later batches reuse those columns, including the bookmark and
                            // confidence columns.
                            if (_innerColumns == null)
                            {
                                var cs = new List<ITableColumn>(newContent.GetColumns(""));

                                // The Cast needs every child to implement Services.IIdentifiable.
                                // The bookmark column is added only when some child in this first
                                // batch is bookmarked.
                                if (report.IsAnyBookmarked(extractedItems.Cast<Services.IIdentifiable>()))
                                {
                                    cs.Add(new BookmarkColumn(report.Set.Project, report.DisableBookmarkLinks));
                                }

                                if (report.Set.Project.ContainsGarbage)
                                {
                                    cs.Add(new DecodingConfidenceColumn(0));
                                }
                                _innerColumns = cs.ToArray();
                            }
                            // This table is used only to turn _innerColumns into headers in the
                            // regular, size 9 style.
                            var secondHeaderTable = new Table<Model>(_innerColumns) { IsRegularHeader = true };

                            var extractedElementTable = new TableElement { WithoutGridlines = true, AlternateRowColors = false,IsInnerRowTable = true } ;

                            extractedElementTable.Headers.AddRange(secondHeaderTable.GenerateHeaders());

                            foreach (var t in extractedItems)
                            {
                                // A child for which TableHelper returns no row is left out of the
                                // inner table, but the table itself is still added.
                                var row = TableHelper.GetRow(t, IncludeTranslations, _innerColumns);
                                if (row != null)
                                    extractedElementTable.Add(row);
                            }
                            
                            allElements.Add(extractedElementTable);
                        }
                    }
                }
                #endregion
            }

            return allElements;
        }

        private IEnumerable<IElement> GetItemElements(T item)
        {
            try
            {
                // ToList forces every GetContent call inside the try block, so one failing column
                // drops the whole item instead of failing later during enumeration.
                return _columns.Select(c => c.GetContent(item)).ToList();
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                return null;
            }
        }

        private IEnumerable<Header> GenerateHeaders()
        {
            // IsRegularHeader chooses a size 9 plain caption or a Strong caption. Width, alignment
            // and NoPadding are copied from each column.
            return _columns.Select(column => new Header(IsRegularHeader ? new StringElement(column.Name) { Size = 9 } : (IElement)new Strong(column.Name), column.Width, column.Alignment) { NoPadding = column.NoPadding }); 
        }

        private IEnumerable<Header> GenerateInnerTableHeaders()
        {
            // Same header style as the outer headers, built over _innerColumns. Select throws on a
            // null source, so this needs the inner columns to exist first.
            return _innerColumns.Select(column => new Header(IsRegularHeader ? new StringElement(column.Name) { Size = 9 } : (IElement)new Strong(column.Name), column.Width, column.Alignment) { NoPadding = column.NoPadding });
        }

        #region Properties

        protected ITableColumn[] _columns;
        /// <summary>
        /// Stays null until an item yields children whose model table is found. After that it is
        /// never rebuilt.
        /// </summary>
        protected ITableColumn[] _innerColumns;
        /// <summary>
        /// Each array entry is passed to TableElement as a percentage width.
        /// </summary>
        protected int[] PercentWidths { get; set; }
        public StructureDocumentReport Report { get; set; }
        public string Title { get; set; }
        public bool IsRegularHeader { get; set; }
        public bool WithoutGridlines { get; set; }
        public bool NoHeaders { get; set; }
        #endregion

    }

    /// <summary>
    /// Marks a table class with the model type it renders and an optional category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed internal class TableAttribute : Attribute
    {
        // This is a positional argument
        public TableAttribute(Type modelType)
        {
            // The model type is fixed when the attribute is constructed. Only Category can be set
            // by name.
            ModelType = modelType;
        }
        // This is a named argument
        public string Category { get; set; }
        public Type ModelType { get; private set; }
    }
}
