/*
 * Holds a date point with an index for a chart; setting Value raises change notices for both Value
 * and Tooltip, so a bound tooltip refreshes too. Reading or writing it as XML throws
 * NotSupportedException.
 */
using System;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class DateValue : ValueBase
    {
        private DateTime _value;

        public DateValue(int index, DateTime val)
        {
            this.Index = index;
            this.Value = val;
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            throw new NotSupportedException();
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            throw new NotSupportedException();
        }

        public DateTime Value
        {
            get { return this._value; }
            set { this._value = value; this.NotifyPropertyChanged("Value"); this.NotifyPropertyChanged("Tooltip"); }
        }
    }
}
