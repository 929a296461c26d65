/*
 * Base for numeric chart data sources: it exposes typed values, reports value changes unless an
 * edit is open, and reads either a reference or a literal from XML.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    public abstract class NumericDataSource : DataSource
    {
        /// <summary>
        /// Set by BeginEdit and cleared by EndEdit; while it is set, OnValueChanged returns at
        /// once.
        /// </summary>
        private bool inEdit;


        /// <summary>
        /// Yields the same items as NumericValues, typed as object, and enumerates again on each
        /// use.
        /// </summary>
        public override IEnumerable<object> Values
        {
            get
            {
                foreach (NumericValue o in NumericValues)
                    yield return o;
            }
        }
        public abstract IEnumerable<NumericValue> NumericValues { get; }


        public event EventHandler ValueChanged;
        protected void EndEdit()
        {
            // Only clears the flag: changes made during the edit stay unreported until
            // OnValueChanged is called again.
            inEdit = false;
        }
        protected void BeginEdit()
        {
            inEdit = true;
        }
        protected internal void OnValueChanged()
        {
            if (inEdit)
                return;
            if (ValueChanged != null)
                ValueChanged(this, new EventArgs());
            NotifyPropertyChanged("Values");
            NotifyPropertyChanged("NumericValues");
        }

        internal static NumericDataSource ReadOptionalNumericDataSource(string name, ReadContext context)
        {
            // Returns null without reading anything when the current element has another name.
            if (context.ReaderLocalName != name)
                return null;
            return ReadNumericDataSource(name, context);
        }
        internal static NumericDataSource ReadNumericDataSource(string name, ReadContext context)
        {
            if (context.ReaderLocalName != name)
                return null;
            using (var cat = context.Read(name))
            {
                // The first child decides the type: numRef gives a NumericReference, numLit a
                // NumericLiteral, and anything else throws.
                switch (cat.ReaderLocalName)
                {
                    case "numRef":
                        return NumericReference.ReadNumericReference(cat);
                    case "numLit":
                        return cat.ReadElement<NumericLiteral>();
                    default:
                        throw new NotSupportedException();
                }
            }
        }
    }
}
