/*
 * Contract for a model-backed table in a structure document report: it supplies columns per title,
 * optional reordering, extra elements beside the title, after the header and after the table, and
 * a check over the items.
 */
using System;
using System.Collections.Generic;
using Data.Models;
using Reports.NewDocumentReport.Generators.Tables;
using ReportBase;
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    internal interface IModelTable
    {
        #region Methods

        /// <summary>
        /// Returns a function that maps one model to its inner models, so the caller applies it to
        /// each item itself.
        /// </summary>
        Func<Model, IEnumerable<Model>> GetInnerModelsExtraction();

        IEnumerable<ITableColumn> GetColumns(string title);

        IEnumerable<Model> Reorder(IEnumerable<Model> items);

        IElement GetTitleFloaterElement(IEnumerable<Model> items, string title);

        IElement GetAfterHeaderElement(IEnumerable<Model> items);

        IElement GetAfterTableElement(IEnumerable<Model> items);

        void ItemsChecking(IEnumerable<Model> items);

        #endregion

        #region Properties

        StructureDocumentReport Report { get; set; }
        string ReportPath { get; set; }
        int StartIndex { get; set; }
        bool IsInnerTable { get; set; }
        bool UseSimpleStructure { get; set; }

        #endregion
    }
}
