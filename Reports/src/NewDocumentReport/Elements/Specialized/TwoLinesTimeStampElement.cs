/*
 * Splits a timestamp into a date string and a time string for two-line display, with a gray
 * default text color and settable font properties.
 */
using System;
using Data.Fields;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Strings;
using Utils.Types;
using System.Resources;
using Common.Resources;

namespace Reports.NewDocumentReport.Elements.Specialized
{
    public class TwoLinesTimeStampElement : Element<TimeStamp>
    {
        private Color _color = Color.FromArgb(75, 75, 75);
        public TwoLinesTimeStampElement(TimeStamp timeStamp)
        {
            GetSafeTimePair(timeStamp);
        }

        public string DateString { get; private set; }
        public string TimeString { get; private set; }
        public FontStyle Style { get; set; }
        public Color Color { get { return _color; } set { _color = value; } }
        public int Size { get; set; }
        public string FontFamily { get; set; }

        /// <summary>
        /// A null timestamp leaves both strings null. Both strings follow the current culture's
        /// short date and long time patterns.
        /// </summary>
        private void GetSafeTimePair(TimeStamp timeStamp)
        {
            if (timeStamp == null)
                return;
            DateString = timeStamp.Value.DateTime.ToShortDateString();
            TimeString = timeStamp.Value.DateTime.ToLongTimeString();
            // Local values get their UTC offset appended: an offset of -3 hours adds "(UTC-3)",
            // and an offset of +5:30 adds "(UTC+5:30)".
            if (timeStamp.Format == TimeStamp.ValueFormat.Local)
            {
                TimeString += string.Format("{0}{1}", string.Format("(UTC{0}{1}", timeStamp.Value.Offset.Hours < 0 ? "-" : "+", Math.Abs(timeStamp.Value.Offset.Hours)), (timeStamp.Value.Offset.Minutes != 0) ? string.Format(":{0})", Math.Abs(timeStamp.Value.Offset.Minutes)) : string.Format(")"));
            }
        }
    }
}
