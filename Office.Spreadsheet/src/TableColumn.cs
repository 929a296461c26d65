/*
 * Holds the settings of one column of a spreadsheet table and moves them to and from a
 * "tableColumn" XML element through IOfficeXmlSerializable. ReadXml fills the attributes first and
 * the optional child elements after them, and WriteXml emits the same items in the same order, so
 * the two methods must be changed together. The three differential style references are converted
 * by DifferentialStyleRecordHelper in both directions. Cell style names stay plain strings and are
 * written only when set. Id and Name have internal setters, so outside the assembly they come only
 * from the constructor or from reading XML.
 */
namespace Office.Spreadsheet
{
    using Office.Core.Serialization;

    public class TableColumn : IOfficeXmlSerializable
    {
        private ExtensionElement _extension;
        private TableFormula _calculatedColumnFormula;
        private TableFormula totalsRowFormula;
        private XmlColumnProperties xmlColumnPr;
        private int id;
        private string _name;
        private string uniqueName;
        private TotalsRowFunction totalsRowFunction;
        private string totalsRowLabel;
        private int? queryTableFieldId;
        private DifferentialStyleRecord _headerRowDifferentialStyleRecord;
        private DifferentialStyleRecord _dataDxfId;
        private DifferentialStyleRecord totalsRowDxfId;
        private string headerRowCellStyle;
        private string dataCellStyle;
        private string totalsRowCellStyle;

        public TableColumn()
        {
        }

        /// <summary>
        /// Sets the only two values that WriteXml writes as required attributes; every other member
        /// keeps its default until assigned.
        /// </summary>
        public TableColumn(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// context.Read returns a context scoped to the tableColumn element, and the using block
        /// disposes it when reading ends. Optional strings and numbers come back null when their
        /// attribute is absent, while TotalsRowFunction falls back to None.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext context2 = context.Read("tableColumn"))
            {
                this.Id = context2.GetUIntegerAsInteger("id");
                this.UniqueName = context2.GetOptionalString("uniqueName");
                this.Name = context2.GetString("name");
                this.TotalsRowFunction = context2.GetOptionalEnum<TotalsRowFunction>("totalsRowFunction", Office.Spreadsheet.TotalsRowFunction.None);
                this.TotalsRowLabel = context2.GetOptionalString("totalsRowLabel");
                this.queryTableFieldId = context2.GetOptionalUIntegerAsInteger("queryTableFieldId");
                // The style sheet comes from the Workbook held in the read context data and is
                // passed to each GetStyle call below.
                StyleSheet styleSheet = context2.GetData<Workbook>().StyleSheet;
                // Each dxf index is read as an optional integer and handed with the context to the
                // helper, and the record it returns is stored. WriteXml hands the record back to
                // the helper under the same attribute name, so these three name pairs must stay
                // matched.
                this.HeaderRowDifferentialStyleRecord = DifferentialStyleRecordHelper.GetDifferentialStyleRecord(context2, context2.GetOptionalInteger("headerRowDxfId"));
                this.DataDifferentialStyleRecord = DifferentialStyleRecordHelper.GetDifferentialStyleRecord(context2, context2.GetOptionalInteger("dataDxfId"));
                this.TotalsRowDiffertialStyleRecord = DifferentialStyleRecordHelper.GetDifferentialStyleRecord(context2, context2.GetOptionalInteger("totalsRowDxfId"));
                this.headerRowCellStyle = this.GetStyle(styleSheet, context2.GetOptionalString("headerRowCellStyle"));
                this.dataCellStyle = this.GetStyle(styleSheet, context2.GetOptionalString("dataCellStyle"));
                this.totalsRowCellStyle = this.GetStyle(styleSheet, context2.GetOptionalString("totalsRowCellStyle"));
                // Both formula elements share the TableFormula type, so only the element name
                // passed here tells them apart; WriteXml uses the same two names.
                this.CalculatedFormula = context2.ReadOptionalElementAs<TableFormula>("calculatedColumnFormula");
                this.TotalsRowFormula = context2.ReadOptionalElementAs<TableFormula>("totalsRowFormula");
                this.XmlProperties = context2.ReadOptionalElement<XmlColumnProperties>("xmlColumnPr");
                this.Extension = context2.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Returns the name as given, so a missing attribute stays null and SetStyle later omits
        /// it.
        /// </summary>
        private string GetStyle(StyleSheet ss, string name)
        {
            if (name == null)
            {
                return null;
            }
            return name;
        }

        /// <summary>
        /// Mirrors ReadXml: id and name are required, the rest are optional, and the child elements
        /// follow the attributes in the order calculatedColumnFormula, totalsRowFormula,
        /// xmlColumnPr, extLst.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext context2 = context.Write("tableColumn"))
            {
                context2.SetUIntegerAsInteger("id", this.Id);
                context2.SetOptionalString("uniqueName", this.UniqueName);
                context2.SetString("name", this.Name);
                // None is passed as the default, the same fallback ReadXml uses, so a column with
                // no totals function reads back as None.
                context2.SetOptionalEnum<TotalsRowFunction>("totalsRowFunction", this.TotalsRowFunction, Office.Spreadsheet.TotalsRowFunction.None);
                context2.SetOptionalString("totalsRowLabel", this.TotalsRowLabel);
                // The backing field is used directly; a null value means the column has no query
                // table field id.
                context2.SetOptionalUIntegerAsInteger("queryTableFieldId", this.queryTableFieldId);
                DifferentialStyleRecordHelper.SetDifferentialStyleRecord(context2, this.HeaderRowDifferentialStyleRecord, "headerRowDxfId");
                DifferentialStyleRecordHelper.SetDifferentialStyleRecord(context2, this.DataDifferentialStyleRecord, "dataDxfId");
                DifferentialStyleRecordHelper.SetDifferentialStyleRecord(context2, this.TotalsRowDiffertialStyleRecord, "totalsRowDxfId");
                this.SetStyle(context2, this.headerRowCellStyle, "headerRowCellStyle");
                this.SetStyle(context2, this.dataCellStyle, "dataCellStyle");
                this.SetStyle(context2, this.totalsRowCellStyle, "totalsRowCellStyle");
                context2.WriteOptionalElementAs(this.CalculatedFormula, "calculatedColumnFormula");
                context2.WriteOptionalElementAs(this.TotalsRowFormula, "totalsRowFormula");
                // Unlike the two formula calls above, no element name is passed for these two
                // elements.
                context2.WriteOptionalElement(this.XmlProperties);
                context2.WriteOptionalElement(this.Extension);
            }
        }

        public ExtensionElement Extension
        {
            get
            {
                return this._extension;
            }
            set
            {
                this._extension = value;
            }
        }

        /// <summary>
        /// Writes the attribute only for a non-null style. For example, null omits dataCellStyle
        /// entirely, while an empty string still writes dataCellStyle="".
        /// </summary>
        private void SetStyle(WriteContext c, string style, string name)
        {
            if (style != null)
            {
                c.SetString(name, style);
            }
        }

        public TableFormula CalculatedFormula
        {
            get
            {
                return this._calculatedColumnFormula;
            }
            set
            {
                this._calculatedColumnFormula = value;
            }
        }

        public TableFormula TotalsRowFormula
        {
            get
            {
                return this.totalsRowFormula;
            }
            set
            {
                this.totalsRowFormula = value;
            }
        }

        public XmlColumnProperties XmlProperties
        {
            get
            {
                return this.xmlColumnPr;
            }
            set
            {
                this.xmlColumnPr = value;
            }
        }

        /// <summary>
        /// Written with SetUIntegerAsInteger and read back with GetUIntegerAsInteger, so the value
        /// is expected to be non-negative.
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
            internal set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Written with SetString as a required attribute, so a column that is serialized needs a
        /// name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            internal set
            {
                this._name = value;
            }
        }

        public string UniqueName
        {
            get
            {
                return this.uniqueName;
            }
            set
            {
                this.uniqueName = value;
            }
        }

        public TotalsRowFunction TotalsRowFunction
        {
            get
            {
                return this.totalsRowFunction;
            }
            set
            {
                this.totalsRowFunction = value;
            }
        }

        public string TotalsRowLabel
        {
            get
            {
                return this.totalsRowLabel;
            }
            set
            {
                this.totalsRowLabel = value;
            }
        }

        /// <summary>
        /// Null stands for an absent queryTableFieldId attribute in both ReadXml and WriteXml.
        /// </summary>
        public int? QueryTableFieldId
        {
            get
            {
                return this.queryTableFieldId;
            }
            set
            {
                this.queryTableFieldId = value;
            }
        }

        /// <summary>
        /// Holds the record that the helper resolves from headerRowDxfId on read and turns back
        /// into that attribute on write; null leaves the conversion to the helper.
        /// </summary>
        internal DifferentialStyleRecord HeaderRowDifferentialStyleRecord
        {
            get
            {
                return this._headerRowDifferentialStyleRecord;
            }
            set
            {
                this._headerRowDifferentialStyleRecord = value;
            }
        }

        /// <summary>
        /// Same role as the header record, for the dataDxfId attribute.
        /// </summary>
        internal DifferentialStyleRecord DataDifferentialStyleRecord
        {
            get
            {
                return this._dataDxfId;
            }
            set
            {
                this._dataDxfId = value;
            }
        }

        /// <summary>
        /// Same role as the header record, for the totalsRowDxfId attribute.
        /// </summary>
        internal DifferentialStyleRecord TotalsRowDiffertialStyleRecord
        {
            get
            {
                return this.totalsRowDxfId;
            }
            set
            {
                this.totalsRowDxfId = value;
            }
        }

        /// <summary>
        /// Kept as a style name string; SetStyle writes it as headerRowCellStyle only when it is
        /// non-null.
        /// </summary>
        public string HeaderRowCellStyle
        {
            get
            {
                return this.headerRowCellStyle;
            }
            set
            {
                this.headerRowCellStyle = value;
            }
        }

        /// <summary>
        /// Written as dataCellStyle under the same non-null rule.
        /// </summary>
        public string DataCellStyle
        {
            get
            {
                return this.dataCellStyle;
            }
            set
            {
                this.dataCellStyle = value;
            }
        }

        /// <summary>
        /// Written as totalsRowCellStyle under the same non-null rule.
        /// </summary>
        public string TotalsRowCellStyle
        {
            get
            {
                return this.totalsRowCellStyle;
            }
            set
            {
                this.totalsRowCellStyle = value;
            }
        }
    }
}
