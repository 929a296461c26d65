/*
 * Generic base that adapts the untyped IModelTable calls, which pass plain Model sequences, to
 * typed overloads on T by casting each sequence with Cast<T>. Subclasses must supply the columns
 * and a sort order. The title floater, after-header, after-table and inner-model hooks return null
 * unless overridden, and the item check does nothing by default. The settable properties are state
 * that subclasses read while building columns; Report must be set before the untyped Reorder runs,
 * because it is read there.
 */
namespace Reports.NewDocumentReport.Structure.ModelTables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Data.Fields;
    using Data.Models;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Generators.Tables;

    internal abstract class ModelTable<T> : IModelTable where T : Model
    {
        #region Public Properties

        public StructureDocumentReport Report { get; set; }

        public string ReportPath { get; set; }

        public int StartIndex { get; set; }

        public bool IsInnerTable { get; set; }

        public bool UseSimpleStructure { get; set; }

        #endregion

        #region Public Methods and Operators

        public virtual Func<Model, IEnumerable<Model>> GetInnerModelsExtraction()
        {
            return null;
        }

        public virtual IElement GetTitleFloaterElement(IEnumerable<T> items, string title)
        {
            return null;
        }

        public virtual IElement GetAfterHeaderElement(IEnumerable<T> items)
        {
            return null;
        }

        public virtual IElement GetAfterTableElement(IEnumerable<T> items)
        {
            return null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cast&lt;T&gt; is lazy, so an item that is not a T throws InvalidCastException only when
        /// an override enumerates the sequence; the default override never enumerates it.
        /// </summary>
        public void ItemsChecking(IEnumerable<Model> items)
        {
            this.ItemsChecking(items.Cast<T>());
        }

        public virtual void ItemsChecking(IEnumerable<T> items)
        {
        }

        /// <summary>
        /// Gives an empty string instead of reading Value when the field has no content.
        /// </summary>
        protected string Safe<TFieldType>(Field<TFieldType> f)
        {
            return f.HasContent ? f.Value.ToString() : "";
        }

        #endregion

        #region Interface Methods

        public abstract IEnumerable<ITableColumn> GetColumns(string title);

        /// <summary>
        /// Single reports keep the incoming order. Otherwise the items are cast to T and handed to
        /// the subclass sort, so devices named B, A come back as A, B from BluetoothDeviceTable.
        /// </summary>
        public IEnumerable<Model> Reorder(IEnumerable<Model> items)
        {
            return !this.Report.IsSingleReport ? this.Reorder(items.Cast<T>()) : items;
        }

        public IElement GetTitleFloaterElement(IEnumerable<Model> items, string title)
        {
            return this.GetTitleFloaterElement(items.Cast<T>(), title);
        }

        public IElement GetAfterHeaderElement(IEnumerable<Model> items)
        {
            return this.GetAfterHeaderElement(items.Cast<T>());
        }

        public IElement GetAfterTableElement(IEnumerable<Model> items)
        {
            return this.GetAfterTableElement(items.Cast<T>());
        }

        public abstract IEnumerable<T> Reorder(IEnumerable<T> items);
        #endregion
    }
}
