/*
 * Models a date axis whose settings are plain properties that each raise a change notification. It
 * serializes them to and from a dateAx element, after the shared axis content handled by
 * ReadXmlBase and WriteXmlBase. Reading assigns every value through the public setters, so a read
 * raises one notification per property. Missing optional elements fall back to defaults: false for
 * auto, 100 for the label offset and days for each time unit, while the two unit sizes stay null.
 */
using System;
using Office.Core.Serialization;
using Office.Core;

namespace Office.Chart {
    public class DateAxis : Axis {
        private const string name = "dateAx";
        private const int defaultLabelOffset = 100;

        #region Properties
        private bool _auto;
        public bool Auto {
            get { return _auto; }
            set { 
                _auto = value;
                NotifyPropertyChanged( "Auto" );
            }
        }

        /// <summary>
        /// Starts at the same 100 that reading uses when lblOffset is absent, so a new axis and a
        /// read axis without that element agree.
        /// </summary>
        private int _lblOffset = defaultLabelOffset;
        public int LabelOffset {
            get { return _lblOffset; }
            set {
                _lblOffset = value;
                NotifyPropertyChanged( "LabelOffset" );
            }
        }

        private TimeUnit _baseTimeUnit;
        public TimeUnit BaseTimeUnit {
            get { return _baseTimeUnit; }
            set {
                _baseTimeUnit = value;
                NotifyPropertyChanged( "BaseTimeUnit" );
            }
        }

        private TimeUnit _majorTimeUnit;
        public TimeUnit MajorTimeUnit {
            get { return _majorTimeUnit; }
            set {
                _majorTimeUnit = value;
                NotifyPropertyChanged( "MajorTimeUnit" );
            }
        }

        /// <summary>
        /// Null stands for an absent majorUnit element on read.
        /// </summary>
        private Nullable<double> _majorUnit;
        public Nullable<double> MajorUnit {
            get { return _majorUnit; }
            set {
                _majorUnit = value;
                NotifyPropertyChanged( "MajorUnit" );
            }
        }

        private TimeUnit _minorTimeUnit;
        public TimeUnit MinorTimeUnit {
            get { return _minorTimeUnit; }
            set {
                _minorTimeUnit = value;
                NotifyPropertyChanged( "MinorTimeUnit" );
            }
        }

        private Nullable<double> _minorUnit;
        public Nullable<double> MinorUnit {
            get { return _minorUnit; }
            set { 
                _minorUnit = value;
                NotifyPropertyChanged( "MinorUnit" );
            }
        }

        #endregion


        #region Serialization

        internal override void ReadXmlCore( ReadContext context ) {
            using( ReadContext thisContext = context.Read( name ) ) {
                // The shared axis elements are read before the date-specific ones, matching the
                // order WriteXmlCore uses.
                ReadXmlBase( thisContext );
                Auto = thisContext.ReadOptionalElementBooleanAttribute( "auto", false );
                LabelOffset = thisContext.ReadOptionalElementIntegerAttribute( "lblOffset", defaultLabelOffset );
                BaseTimeUnit = thisContext.ReadOptionalElementEnumAttribute<TimeUnit>( "baseTimeUnit", TimeUnit.Days );
                // majorTimeUnit is tried both before and after majorUnit. If it comes after, this
                // first read finds nothing and yields days, and the check below reads it at its
                // later position.
                MajorTimeUnit = thisContext.ReadOptionalElementEnumAttribute<TimeUnit>( "majorTimeUnit", TimeUnit.Days );
                MajorUnit = thisContext.ReadOptionalElementDoubleAttribute( "majorUnit" );
                if( thisContext.ReaderLocalName == "majorTimeUnit" ) MajorTimeUnit = thisContext.ReadOptionalElementEnumAttribute<TimeUnit>( "majorTimeUnit", TimeUnit.Days );
                // The minor pair is handled the same way as the major pair.
                MinorTimeUnit = thisContext.ReadOptionalElementEnumAttribute<TimeUnit>( "minorTimeUnit", TimeUnit.Days );
                MinorUnit = thisContext.ReadOptionalElementDoubleAttribute( "minorUnit" );
                if( thisContext.ReaderLocalName == "minorTimeUnit" ) MinorTimeUnit = thisContext.ReadOptionalElementEnumAttribute<TimeUnit>( "minorTimeUnit", TimeUnit.Days );
                Extension = thisContext.ReadOptionalElement<ExtensionElement>( "extLst" );
            }
        }

        internal override void WriteXmlCore( WriteContext context ) {
            using( WriteContext thisContext = context.Write( name ) ) {
                WriteXmlBase( thisContext );
                // Auto is passed without a default, whereas the later calls get the same defaults
                // used when reading.
                thisContext.WriteOptionalElementBooleanAttribute( "auto", Auto );
                thisContext.WriteOptionalElementIntegerAttribute( "lblOffset", LabelOffset, defaultLabelOffset );
                thisContext.WriteOptionalElementEnumAttribute<TimeUnit>( "baseTimeUnit", BaseTimeUnit, TimeUnit.Days );
                // The writer puts each unit size before its time unit, which is the later of the
                // two positions the reader accepts.
                thisContext.WriteOptionalElementDoubleAttribute( "majorUnit", MajorUnit );
                thisContext.WriteOptionalElementEnumAttribute<TimeUnit>( "majorTimeUnit", MajorTimeUnit, TimeUnit.Days );
                thisContext.WriteOptionalElementDoubleAttribute( "minorUnit", MinorUnit );
                thisContext.WriteOptionalElementEnumAttribute<TimeUnit>( "minorTimeUnit", MinorTimeUnit, TimeUnit.Days );
                thisContext.WriteOptionalElement( Extension );
            }
        }

        #endregion


    }
}
