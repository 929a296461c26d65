using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents a ColorFilter
    /// </summary>
    public class ColorFilter : Filter
    {
        /// <summary>
        /// Starts true to match the read and write default, so a new filter equals one read without
        /// cellColor.
        /// </summary>
        private bool _cellColor = true;

        const string xmlName = "colorFilter";

        /// <summary>
        /// The differential style record to apply this filter.
        /// </summary>
        DifferentialStyleRecord _differentialStyleRecord ;

        internal override void ReadXmlCore(Core.Serialization.ReadContext context)
        {
            using (var reader = context.Read(xmlName))
            {
                // The style record is resolved through the helper from the optional dxfId.
                _differentialStyleRecord = DifferentialStyleRecordHelper.GetDifferentialStyleRecord(reader, reader.GetOptionalInteger("dxfId"));
                // An absent cellColor means true, which selects cell colour per the CellColor
                // summary.
                _cellColor = reader.GetOptionalBoolean("cellColor", true);
            }
        }

        internal override void WriteXmlCore(Core.Serialization.WriteContext context)
        {
            using (var writer = context.Write(xmlName))
            {
                // Written under the same "dxfId" name it is read from, so a read then write keeps
                // the link.
                DifferentialStyleRecordHelper.SetDifferentialStyleRecord(writer, DifferentialStyleRecord, "dxfId");
                writer.SetOptionalBoolean("cellColor", _cellColor, true);
            }
        }

        /// <summary>
        /// Gets or sets a bool value on whether the filter filters by cell or font color.
        /// </summary>
        public bool CellColor
        {
            get
            {
                return _cellColor;
            }
            set
            {
                _cellColor = value;
            }
        }

        /// <summary>
        /// A cell passes when its fill (or, for a font colour filter, its font colour) is the one
        /// the style record gives. A filter without a record lets every cell pass.
        /// </summary>
        internal override bool GetValue(Cell cell)
        {
            if (_differentialStyleRecord == null)
                return true;
            if (_cellColor)
                return object.Equals(cell.ActualBackground, _differentialStyleRecord.Background);
            if (_differentialStyleRecord.Font == null)
                return true;
            return object.Equals(cell.ActualForeground, _differentialStyleRecord.Font.Foreground);
        }

        /// <summary>
        /// No setter. Within this class only ReadXmlCore assigns the record.
        /// </summary>
        internal DifferentialStyleRecord DifferentialStyleRecord
        {
            get
            {
                return _differentialStyleRecord;
            }
        }
    }
}
