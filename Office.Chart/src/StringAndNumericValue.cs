/*
 * Defines the single data points of string and numeric chart data, each serialized as a pt element
 * with an idx attribute and a v child. Both raise a property-changed notification when their value
 * is set; a numeric point also calls its parent reference's OnValueChanged when a parent is set.
 * Numeric points map NaN to and from the text #N/A, use the invariant culture for parsing and
 * formatting, and may carry their own optional formatCode.
 */
using System;
using System.Globalization;
using Office.Core;

namespace Office.Chart
{
    public class StringValue : ValueBase
    {
        #region fields
        private StringReference _parent;
        private string _value;
        #endregion

        #region ctor
        public StringValue()
        {
        }

        /// <summary>
        /// Goes through the Value setter, so a notification is raised even during construction.
        /// </summary>
        public StringValue(int index, string val)
        {
            Index = index;
            Value = val;
        }
        #endregion

        #region properties
        public StringReference Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion

        #region serialization
        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cPt = context.Read("pt"))
            {
                // idx is an attribute of pt, while the value is its v child element.
                Index = cPt.GetInteger("idx");
                Value = cPt.ReadElementString("v");
            }
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext cPt = context.Write("pt"))
            {
                cPt.SetInteger("idx", Index);
                cPt.WriteElementString("v", Value);
            }
        }
        #endregion
    }

    public class NumericValue : ValueBase
    {
        #region constants
        /// <summary>
        /// Text written in place of NaN and turned back into NaN when read.
        /// </summary>
        private const string NotANumber = "#N/A";
        #endregion

        #region fields
        private NumericReference _parent;
        private double _value;
        private string _formatCode;
        #endregion

        #region constructors
        public NumericValue(NumericReference parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The parent is stored first, so the Value assignment below already calls the parent's
        /// OnValueChanged.
        /// </summary>
        public NumericValue(NumericReference parent, int index, double value)
            : this(parent)
        {
            Index = index;
            Value = value;
        }

        /// <summary>
        /// Chains with a null parent, so no parent is notified when the value is set here.
        /// </summary>
        public NumericValue(int index, double value)
            : this(null, index, value)
        {
        }
        #endregion

        #region properties
        public NumericReference Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string FormatCode
        {
            get { return _formatCode; }
            set
            {
                _formatCode = value;
                NotifyPropertyChanged("FormatCode");
            }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyPropertyChanged("Value");
                // Runs after the point's own notification; a point without a parent only raises
                // its own event.
                if (Parent != null)
                    Parent.OnValueChanged();
            }
        }
        #endregion

        #region serialization
        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cPt = context.Read("pt"))
            {
                Index = cPt.GetInteger("idx");
                string child = cPt.ReadElementString("v");
                // The invariant culture keeps the decimal separator a period, so "2.5" reads as
                // 2.5 under any thread culture; text other than #N/A that is not a number makes
                // Double.Parse throw FormatException.
                Value = (child == NotANumber) ? Double.NaN : Double.Parse(child, CultureInfo.InvariantCulture);
                FormatCode = cPt.ReadOptionalElementString("formatCode");
            }
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext cPt = context.Write("pt"))
            {
                cPt.SetInteger("idx", Index);
                // NaN is written as #N/A so that it reads back through the matching branch in
                // ReadXmlCore.
                if (Double.IsNaN(Value)) cPt.WriteElementString("v", NotANumber);
                else cPt.WriteElementString("v", Value.ToString(CultureInfo.InvariantCulture));
                cPt.WriteOptionalElementString("formatCode", FormatCode);
            }
        }
        #endregion
    }
}
