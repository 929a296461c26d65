using System;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    /// <summary>
    /// One attribute per class and not inherited, so a subclass must declare its own model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class ModelTableAttribute : Attribute
    {
        public Type ModelType { get; private set; }

        public ModelTableAttribute(Type modelType)
        {
            this.ModelType = modelType;
        }

        /// <summary>
        /// Gets or sets an optional category under which the item could be places in different cases.
        /// </summary>
        public String Category { get; set; }

        /// <summary>
        /// Only stored here; how it is read is decided elsewhere.
        /// </summary>
        public bool IsComplexTable { get; set; }
    }
}
