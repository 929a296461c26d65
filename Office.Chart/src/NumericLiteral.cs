/*
 * Holds a numeric data source whose values are kept in its own collection and serialized as a
 * numLit element. Values come from the constructors, from AddValue, or from reading pt elements;
 * the nullable constructor skips missing entries but remembers how many positions it was given, so
 * the written ptCount still spans the gaps. ReadXmlCore and WriteXmlCore route through the
 * explicit IOfficeXmlSerializableAs methods with the fixed name numLit.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class NumericLiteral : NumericDataSource, IOfficeXmlSerializableAs
    {
        #region fields
        private NumericReference _parent;
        private readonly ObservableCollection<NumericValue> _numericValues = new ObservableCollection<NumericValue>();
        /// <summary>
        /// Set only by the nullable-array constructor; it stays 0 otherwise, so ptCount then falls
        /// back to the stored value count.
        /// </summary>
        private int _declaredPointCount;
        #endregion

        private string formatCode = "General"; // The default.
        #region ctor
        public NumericLiteral()
        {
        }

        /// <summary>
        /// Each value keeps its array position as its index; a plain double array has no gaps, so
        /// no declared count is recorded.
        /// </summary>
        public NumericLiteral(params double[] values)
        {
            for (int i = 0; i != values.Length; ++i)
            {
                _numericValues.Add(new NumericValue(i, values[i]));
            }
        }

        /// <summary>
        /// For {1.0, null, 3.0} the declared count becomes 3 and only indices 0 and 2 are stored,
        /// giving two values and a ptCount of 3 when written.
        /// </summary>
        public NumericLiteral(params double?[] values)
        {
            _declaredPointCount = values.Length;
            for (int i = 0; i != values.Length; ++i)
            {
                double? curr = values[i];
                if (!curr.HasValue) continue;
                _numericValues.Add(new NumericValue(i, curr.Value));
            }
        }
        #endregion

        #region Properties
        public string FormatCode
        {
            get { return formatCode; }
            set
            {
                this.formatCode = value;
            }
        }

        public NumericReference Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public override IEnumerable<NumericValue> NumericValues
        {
            get { return _numericValues; }
        }
        #endregion

        #region Serialization
        void IOfficeXmlSerializableAs.ReadXmlAs(string name, Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cPt = context.Read(name))
            {
                // Children are read in schema order: formatCode, ptCount, then the pt elements.
                // ptCount is consumed here only to move the reader past it.
                FormatCode = cPt.ReadOptionalElementString("formatCode");
                cPt.ReadOptionalElementString("ptCount");
                while (cPt.ReaderLocalName == "pt")
                {
                    // Each point gets Parent as its parent, so setting its value while reading
                    // calls that parent's OnValueChanged whenever Parent is set.
                    NumericValue pt = new NumericValue(Parent);
                    pt.ReadXmlCore(cPt);
                    _numericValues.Add(pt);
                }
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext cPt = context.Write(name))
            {
                cPt.WriteOptionalString("formatCode", FormatCode);
                // ptCount covers every index position, including gaps left by skipped nulls, so it
                // is never smaller than the number of positions the literal was built with.
                cPt.WriteElementIntegerAttribute("ptCount", System.Math.Max(_numericValues.Count, _declaredPointCount));
                foreach (NumericValue curr in this.Values)
                {
                    curr.WriteXmlCore(cPt);
                }
            }
        }
        #endregion

        #region operations
        public void AddValue(NumericValue value)
        {
            _numericValues.Add(value);
        }
        #endregion

        #region overrides
        /// <summary>
        /// Both overrides delegate to the explicit interface methods with the element name numLit.
        /// </summary>
        protected override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            IOfficeXmlSerializableAs self = this;
            self.ReadXmlAs("numLit", context);
        }

        protected override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            IOfficeXmlSerializableAs self = this;
            self.WriteXmlAs("numLit", context);
        }
        #endregion
    }
}
