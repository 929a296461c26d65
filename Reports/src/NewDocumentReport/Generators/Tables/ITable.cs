/*
 * Contract for a report table generator: it can reorder models before output and builds a
 * TableElement from them, bound to a report and a title.
 */
using System.Collections.Generic;
using ReportBase;
using Data.Models;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Generators.Tables
{
    internal interface ITable
    {
        #region Methods

        IEnumerable<Model> Reorder(IEnumerable<Model> items);

		TableElement Generate(IEnumerable<Model> data, bool notify = true);
        #endregion

        #region Properties

        StructureDocumentReport Report { get; set; }
        string Title { get; set; }

        #endregion
    }
}
