/*
 * Holds the settings of a DrawingML line (width, cap, compound style, alignment, fill, dash, join
 * and the two line ends), raises PropertyChanged from every setter, and moves the values to and
 * from XML. Reading and writing go through ReadXmlAs and WriteXmlAs, which take the element name.
 * The IOfficeXmlSerializable methods pass "ln", while other callers can store the same content
 * under a name of their own. Stroke turns the fill part into a WPF Brush for a given ColorScheme.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
    /// <summary>
    /// This represents the properties of a DrawingML line element.
    /// </summary>
    public class LineProperties : IOfficeXmlSerializable, INotifyPropertyChanged, IOfficeXmlSerializableAs
    {
        private CompoundLine _compoundLine;

        private LineEndProperties _headEnd;

        private LineCap _lineCap;

        private LineDashProperties _lineDashProperties;

        private LineFillProperties _lineFillProperties;

        private LineJoinProperties _lineJoinProperties;

        private PenAlignment _penAlignment;
        private LineEndProperties _tailEnd;
        /// <summary>
        /// Null means no width is known. WriteXmlAs then leaves out the "w" attribute, and
        /// ReadXmlAs leaves this field untouched when "w" is missing.
        /// </summary>
        private double? _width;

        public LineCap LineCap
        {
            get { return _lineCap; }
            set
            {
                _lineCap = value;
                notifyPropertyChanged("LineCap");
            }
        }

        public double? Width
        {
            get { return _width; }
            set
            {
                // Null is accepted and clears the width, and zero is accepted too; only a negative
                // value throws.
                if (value.HasValue && value.Value < 0)
                    throw new ArgumentException("value");
                _width = value;
                notifyPropertyChanged("Width");
            }
        }

        public LineFillProperties LineFillProperties
        {
            get { return _lineFillProperties; }
            set
            {
                _lineFillProperties = value;
                notifyPropertyChanged("LineFillProperties");
            }
        }

        public LineDashProperties LineDashProperties
        {
            get { return _lineDashProperties; }
            set
            {
                _lineDashProperties = value;
                notifyPropertyChanged("LineDashProperties");
            }
        }

        public LineJoinProperties LineJoinProperties
        {
            get { return _lineJoinProperties; }
            set
            {
                _lineJoinProperties = value;
                notifyPropertyChanged("LineJoinProperties");
            }
        }

        public LineEndProperties HeadEnd
        {
            get { return _headEnd; }
            set
            {
                _headEnd = value;
                notifyPropertyChanged("HeadEnd");
            }
        }

        public LineEndProperties TailEnd
        {
            get { return _tailEnd; }
            set
            {
                _tailEnd = value;
                notifyPropertyChanged("TailEnd");
            }
        }

        public CompoundLine CompoundLine
        {
            get { return _compoundLine; }
            set
            {
                _compoundLine = value;
                notifyPropertyChanged("CompoundLine");
            }
        }

        public PenAlignment PenAlignment
        {
            get { return _penAlignment; }
            set
            {
                _penAlignment = value;
                notifyPropertyChanged("PenAlignment");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // Explicit interface member, so a caller that holds only the interface always gets the
            // "ln" element name.
            ReadXmlAs("ln", context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            WriteXmlAs("ln", context);
        }

        public Brush Stroke(ColorScheme colorScheme)
        {
            // With no fill set, callers get null rather than a default brush, so they must handle
            // a missing stroke.
            if (LineFillProperties != null)
                return LineFillProperties.ToBrush(colorScheme);
            return null;
        }

        private void notifyPropertyChanged(string propertyName)
        {
            // The event is null when nobody has subscribed, and the check keeps the invocation
            // from throwing in that case.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (ReadContext rc = context.Read(name))
            {
                // The attribute holds EMUs as a 64-bit integer, and EmuConverter turns it into the
                // unit that Width uses. Going through the property setter means a negative stored
                // value throws here.
                long? w = rc.GetOptionalInteger64("w");
                if (w != null)
                    Width = EmuConverter.FromEmu(w.Value);

                // Missing attributes fall back to Flat, Single and Center. These are always
                // assigned, so reading again resets any earlier values, unlike Width.
                LineCap = rc.GetOptionalEnum("cap", Drawing.LineCap.Flat);
                CompoundLine = rc.GetOptionalEnum("cmpd", Drawing.CompoundLine.Single);
                PenAlignment = rc.GetOptionalEnum("algn", Drawing.PenAlignment.Center);

                // Children are read in the same order WriteXmlAs writes them: fill, dash, join,
                // then headEnd and tailEnd. Keep the two methods in step when adding a child.
                LineFillProperties = LineFillProperties.ReadOptionalLineFillProperties(rc);
                LineDashProperties = LineDashProperties.ReadDash(rc);
                LineJoinProperties = LineJoinProperties.ReadJoin(rc);

                // Both ends share the LineEndProperties type, so the element name has to be given
                // explicitly here and in WriteXmlAs.
                HeadEnd = rc.ReadOptionalElementAs<LineEndProperties>("headEnd");
                TailEnd = rc.ReadOptionalElementAs<LineEndProperties>("tailEnd");

                // Extension content is not kept on this object, so WriteXmlAs does not write it
                // back.
                rc.WarnIf("ext");
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            using (WriteContext wc = context.Write(name))
            {
                // The three enum attributes are always written, even when they hold the defaults
                // applied on read. Width is written only when it is set, after being converted
                // back to EMUs.
                if (Width != null)
                    wc.SetInteger64("w", EmuConverter.ToEmu(Width.Value));
                wc.SetEnum("cap", LineCap);
                wc.SetEnum("cmpd", CompoundLine);
                wc.SetEnum("algn", PenAlignment);

                wc.WriteOptionalElement(LineFillProperties);
                wc.WriteOptionalElement(LineDashProperties);
                wc.WriteOptionalElement(LineJoinProperties);

                wc.WriteOptionalElementAs(HeadEnd, "headEnd");
                wc.WriteOptionalElementAs(TailEnd, "tailEnd");
            }
        }
    }
}
