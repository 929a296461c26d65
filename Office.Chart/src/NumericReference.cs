using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Reference to a range of numeric cells in a worksheet
    /// </summary>
    /// <seealso cref="AxisDataSource"/>
    /// <seealso cref="DataSource"/>
    /// <seealso cref="DataSeriesValues"/>
    /// <seealso cref="NumericData"/>
    public abstract class NumericReference : NumericDataSource
    {
        /// <summary>
        /// Gets the formula in A1 reference style. Spreadsheet-style defined name references with be translated to an A1 reference.
        /// </summary>
        /// <example>
        /// =Sheet1!$A$1:$B$4
        /// </example>
        public abstract string Formula { get; }
        /// <summary>
        /// The cached value of this reference.
        /// If non-null, it is be to used when importing this document.
        /// </summary>
        protected NumericLiteral Cache { get; set; }
        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Builds the concrete reference through the context's factory, so the derived type that
        /// supplies Formula and BuildCache is chosen by the reader, not by this class.
        /// </summary>
        internal static NumericReference ReadNumericReference(ReadContext context)
        {
        	var factory = context.GetReferenceFactory();
            var result = factory.CreateNumericReference();
            result.ReadXmlCore(context);
            return result;
        }

        protected override void ReadXmlCore(ReadContext context)
        {
            using (var reader = context.Read("numRef"))
            {
                // Ignore the name here because we retrieve it from the cache
                reader.ReadElementString("f");
                // The cache is optional; when present it is reparented to this reference so it
                // resolves against it rather than standing alone.
                Cache = reader.ReadOptionalElementAs<NumericLiteral>("numCache");
                if (Cache != null)
                    Cache.Parent = this;
                Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        protected override void WriteXmlCore(WriteContext context)
        {
            using (var writer = context.Write("numRef"))
            {
                // The formula goes out before the cache, matching the order the reader expects on
                // import.
                writer.WriteElementString("f", Formula);
                // Derived types refresh Cache from live cell values here; the base does nothing,
                // so a cache read from the file is written back unchanged.
                BuildCache();
                writer.WriteOptionalElementAs(Cache, "numCache");
                writer.WriteOptionalElement(Extension);
            }
        }

        protected virtual void BuildCache()
        { }

        #endregion
    }
}
