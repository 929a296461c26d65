/*
 * Maps a category axis to and from the "catAx" element, adding label alignment, label offset, tick
 * skips and a multi-level label flag to the base axis content. Read and write visit the children
 * in the same order and give each optional element the same default: Left alignment, offset 100,
 * skips of defaultSkip, and false flags. Some values are set through properties, which raise
 * notifications, and others straight into fields, which raise none.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
    public class CategoryAxis : Axis
    {

        /// <summary>
        /// Read and write share this element name, which keeps the two in step.
        /// </summary>
        const string name = "catAx";

        bool _auto;

        public bool Auto
        {
            get { return _auto; }
            set { _auto = value; NotifyPropertyChanged("Auto"); }
        }

        int _labelOffset;

        public int LabelOffset
        {
            get { return _labelOffset; }
            set { _labelOffset = value; NotifyPropertyChanged("LabelOffset"); }
        }

        LabelAlignment _labelAlignment;

        public LabelAlignment LabelAlignment
        {
            get { return _labelAlignment; }
            set { _labelAlignment = value; NotifyPropertyChanged("LabelAlignment"); }
        }

        /// <summary>
        /// The default for both tickLblSkip and tickMarkSkip in reading and writing, so changing it
        /// changes all four uses.
        /// </summary>
        const int defaultSkip = 0;

        int _tickLblSkip;

        public int TickLabelSkip
        {
            get { return _tickLblSkip; }
            set { _tickLblSkip = value; NotifyPropertyChanged("TickLabelSkip"); }
        }

        int _tickMarkSkip;

        public int TickMarkSkip
        {
            get { return _tickMarkSkip; }
            set { _tickMarkSkip = value; NotifyPropertyChanged("TickMarkSkip"); }
        }

        bool _noMultiLvlLbl;

        public bool NoMultiLevelLabel
        {
            get { return _noMultiLvlLbl; }
            set { _noMultiLvlLbl = value; NotifyPropertyChanged("NoMultiLevelLabel"); }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext r = context.Read(name))
            {
                // PassAttributes runs before any child element is read.
                r.PassAttributes();
                ReadXmlBase(context);
                Auto = r.ReadOptionalElementBooleanAttribute("auto", false);
                // Alignment and the two skip values are stored straight into their fields, so
                // unlike Auto and LabelOffset they raise no notification while reading.
                _labelAlignment = r.ReadOptionalElementEnumAttribute("lblAlgn", "val", LabelAlignment.Left, LabelAlignment.Left);
                // When lblOffset is absent the offset becomes 100, and the writer is passed the
                // same 100.
                LabelOffset = r.ReadOptionalElementIntegerAttribute("lblOffset", "val", 100);
                _tickLblSkip = r.ReadOptionalElementIntegerAttribute("tickLblSkip", "val", defaultSkip);
                _tickMarkSkip = r.ReadOptionalElementIntegerAttribute("tickMarkSkip", "val", defaultSkip);
                _noMultiLvlLbl = r.ReadOptionalElementBooleanAttribute("noMultiLvlLbl", false);
                Extension = r.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext w = context.Write(name))
            {
                WriteXmlBase(context);
                w.WriteOptionalElementBooleanAttribute("auto", Auto, false);
                w.WriteOptionalElementEnumAttribute("lblAlgn", "val", _labelAlignment, LabelAlignment.Left, LabelAlignment.Left);
                w.WriteOptionalElementIntegerAttribute("lblOffset", "val", LabelOffset, 100);
                w.WriteOptionalElementIntegerAttribute("tickLblSkip", "val", _tickLblSkip, defaultSkip);
                w.WriteOptionalElementIntegerAttribute("tickMarkSkip", "val", _tickMarkSkip, defaultSkip);
                w.WriteOptionalElementBooleanAttribute("noMultiLvlLbl", _noMultiLvlLbl, false);
                w.WriteOptionalElement(Extension);
            }
        }
    }
}
