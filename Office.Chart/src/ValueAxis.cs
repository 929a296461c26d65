/*
 * Represents a value axis stored as a "valAx" element. It adds cross-between mode, major unit,
 * minor unit and display units to the shared axis content. Reading and writing handle these
 * settings in the same order after the base axis content.
 */
using M = Office.Core.Serialization;

namespace Office.Chart {
    public class ValueAxis : Axis {
        /// <summary>
        /// Read and write share this one element name, so both always use the same tag.
        /// </summary>
        private const string name = "valAx";
        /// <summary>
        /// Nullable so that an unset value can be told apart from a real one, for example a
        /// MajorUnit of null versus 0.
        /// </summary>
        private System.Nullable<CrossBetween> _crossBetween;
        private DisplayUnits _dispUnits;
        private System.Nullable<double> _majorUnit;
        private System.Nullable<double> _minorUnit;
        public ValueAxis() : base() { }
        public DisplayUnits DisplayUnits { get { return _dispUnits; } set { _dispUnits = value; NotifyPropertyChanged("DisplayUnits"); } }
        public System.Nullable<CrossBetween> CrossBetween { get { return _crossBetween; } set { _crossBetween = value; NotifyPropertyChanged("CrossBetween"); } }
        public System.Nullable<double> MajorUnit { get { return _majorUnit; } set { _majorUnit = value; NotifyPropertyChanged("MajorUnit"); } }
        public System.Nullable<double> MinorUnit { get { return _minorUnit; } set { _minorUnit = value; NotifyPropertyChanged("MinorUnit"); } }
        internal override void ReadXmlCore(M.ReadContext context) {
            using (M.ReadContext readContext = context.Read(name)) {
                this.ReadXmlBase(readContext);
                // Each of these three reads takes the "val" attribute of the named child element,
                // and the first parses it as a CrossBetween value.
                this.CrossBetween = readContext.ReadOptionalElementEnumAttribute<CrossBetween>("crossBetween", "val");
                this.MajorUnit = readContext.ReadOptionalElementDoubleAttribute("majorUnit", "val");
                this.MinorUnit = readContext.ReadOptionalElementDoubleAttribute("minorUnit", "val");
                this.DisplayUnits = readContext.ReadOptionalElement<DisplayUnits>("dispUnits");
                readContext.WarnIf(new string[]{"crtExt"});
            }
        }
        /// <summary>
        /// Mirrors ReadXmlCore: crossBetween, majorUnit, minorUnit, then dispUnits, so the two
        /// methods must change together.
        /// </summary>
        internal override void WriteXmlCore(M.WriteContext context) {
            using (M.WriteContext writeContext = context.Write(name)) {
                this.WriteXmlBase(writeContext);
                writeContext.WriteOptionalElementEnumAttribute<CrossBetween>("crossBetween", this.CrossBetween);
                writeContext.WriteOptionalElementDoubleAttribute("majorUnit", this.MajorUnit);
                writeContext.WriteOptionalElementDoubleAttribute("minorUnit", this.MinorUnit);
                writeContext.WriteOptionalElement(this.DisplayUnits);
                writeContext.WarnIf(new string[]{"extstuff"});
            }
        }
    }
}
