/*
 * Builds a report TableElement from a typed sequence: each item becomes one Row through
 * TableHelper.GetRow with the configured columns, and each column yields one Header. Generate
 * first picks fixed percent widths or default widths and, if asked, attaches a progress label
 * chosen by the item type. It then adds the headers and the rows in that order. The non-generic
 * ITable overloads cast Model sequences to T and forward to the typed methods, so an element that
 * is not a T throws InvalidCastException when the sequence is read.
 */
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Tables;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Analytics;
using Data.Tags;
using ReportBase;
using ViewModels;

namespace Reports.NewDocumentReport.Generators.Tables
{
    internal class Table<T> : ITable where T : class
    {
        protected List<ITableColumn> Columns;
        protected int[] PercentWidths { get; set; }

        public bool IncludeTranslations { get; set; }
        public float BorderWidth { get; set; }

        /// <summary>
        /// Leaves Columns unset, so a derived class must assign it before Generate or
        /// GenerateHeaders is called. BorderWidth stays 0 here instead of the 0.5 that the public
        /// constructor sets.
        /// </summary>
        protected Table()
        {
            PercentWidths = null;
        }

        /// <summary>
        /// Copies the given columns in order, and that order sets both the header order and the
        /// cell order.
        /// </summary>
        public Table(params ITableColumn[] columns)
        {
            Columns = new List<ITableColumn>();
            Columns.AddRange(columns);
            BorderWidth = 0.5f;
        }

        public TableElement Generate(IEnumerable<T> data, bool notifyProgress = false)
        {
            TableElement table;
            // A non-null PercentWidths gives fixed relative column widths; otherwise TableElement
            // uses its own default sizing.
            if (PercentWidths != null)
            {
                table = new TableElement(PercentWidths) {WithoutGridlines = WithoutGridlines, BorderWidth = BorderWidth};
            }
            else
            {
                table = new TableElement {WithoutGridlines = WithoutGridlines, BorderWidth = BorderWidth};
            }

            if (notifyProgress)
            {
                table.NotiFyProgressRow = true;
                // Only the first item is read for the label, and the rows loop below enumerates
                // data again from the start. With empty data this is null, so the Model and
                // ExportedNode branches fall back to an empty label.
                var first = data.FirstOrDefault();
                if (typeof(T) == typeof(TimeLineModel))
                {
                    table.NotifyMessage = ResourceService.GetString("WpfTreeViewTimeLine");
                }
                else if (typeof(Model).IsAssignableFrom(typeof(T)))
                {
                    // Uses the runtime type of the first item, so a sequence typed as a base Model
                    // still gets the plural name of its concrete type.
                    table.NotifyMessage = (first as Model) != null ? ViewModelService.GetPluralName(first.GetType()) : "";
                }
                else if (typeof(T) == typeof(ExportedNode))
                {
                    var node = first as ExportedNode;
                    // Only the node's first tag supplies the label.
                    table.NotifyMessage = node != null ? MediaTags.GetLocalizedName(node.Node.Tags.First()) : "";
                }
                else if (typeof(T) == typeof(AnalyticsActivity))
                {
                    table.NotifyMessage = ResourceService.GetString("ActivityAnalytics");
                }
                else if (typeof(T) == typeof(AnalyticsActivityPhone))
                {
                    table.NotifyMessage = ResourceService.GetString("AnalyticsPhones");
                }
                else if (typeof(T) == typeof(AnalyticsActivityWhatsApp))
                {
                    table.NotifyMessage = ResourceService.GetString("GlobalAnalytics") + " WhatsApp";
                }
                else if (typeof(T) == typeof(AnalyticsActivityEmail))
                {
                    table.NotifyMessage = ResourceService.GetString("AnalyticsEmails");
                }
                else if (typeof(T) == typeof(AnalyticsActivityBlackBerryMessenger))
                {
                    table.NotifyMessage = ResourceService.GetString("GlobalAnalytics") + " " +
                                          ResourceService.GetString("GlobalBlackBerryMessenger");
                }
                else if (typeof(T) == typeof(AnalyticsActivitySkype))
                {
                    table.NotifyMessage = ResourceService.GetString("GlobalAnalytics") + " Skype";
                }
                else
                {
                    table.NotifyMessage = "";
                }
            }

            table.Headers.AddRange(GenerateHeaders());
            table.NoHeaders = NoHeaders;

            foreach (var item in data)
            {
                // GetRow returns null when building the row throws, so that item is left out and
                // the table is still built.
                var row = TableHelper.GetRow(item, IncludeTranslations, Columns.ToArray());
                if (row != null)
                    table.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Headers follow the order of Columns, and each takes its column's width, alignment and
        /// padding setting. IsRegularHeader picks a plain size-9 string; otherwise the caption is
        /// bold.
        /// </summary>
        public IEnumerable<Header> GenerateHeaders()
        {
            return Columns.Select(column =>
                new Header(
                    IsRegularHeader ? (IElement) new Elements.Strings.StringElement(column.Name) { Size=9} : new Elements.Strings.Strong(column.Name),
                    column.Width, column.Alignment)
                {
                    NoPadding = column.NoPadding,
                });
        }

        public bool NoHeaders { get; set; }
        
        /// <summary>
        /// The base version yields nothing, so callers get an empty sequence unless a derived table
        /// overrides it.
        /// </summary>
        public virtual IEnumerable<T> Reorder(IEnumerable<T> items)
        {
            yield break;
        }

        #region ITable members

        /// <summary>
        /// Unlike the typed overload, this one turns progress notification on by default.
        /// </summary>
        public TableElement Generate(IEnumerable<Model> data, bool notify = true)
        {
            return Generate(data.Cast<T>(), notify);
        }

        public IEnumerable<Model> Reorder(IEnumerable<Model> items)
        {
            return Reorder(items.Cast<T>()).Cast<Model>();
        }

        public StructureDocumentReport Report { get; set; }
        public string Title { get; set; }

        #endregion

        public bool IsRegularHeader { get; set; }

        public bool WithoutGridlines { get; set; }
    }
}
