/*
 * Represents one stop of a gradient fill: a colour and a position, serialized as a gs element and
 * convertible to a WPF GradientStop. The position is kept as a fraction in memory but stored in
 * the file scaled by 100000, and both setters raise PropertyChanged.
 */
namespace Office.Drawing
{
    using System.ComponentModel;
    using System.Windows.Media;
    using Office.Core.Serialization;

    public class GradientStop : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        private ColorBase _color;
        private double _pos;

        public double Position
        {
            get { return this._pos; }
            set
            {
                this._pos = value;
                this.notifyPropertyChanged("Position");
            }
        }

        public ColorBase Color
        {
            get { return this._color; }
            set
            {
                this._color = value;
                this.notifyPropertyChanged("Color");
            }
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("gs"))
            {
                // The file value is divided down to a fraction, so a pos of 50000 becomes 0.5.
                this.Position = c.GetDouble("pos") / 100000;
                this.Color = ColorBase.ReadColor(c);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("gs"))
            {
                // Scales back up for writing, so a Position of 0.25 is written as 25000.
                c.SetDouble("pos", this.Position*100000);
                c.WriteElement(this.Color);
            }
        }

        /// <summary>
        /// Uses the fractional Position directly as the WPF offset and resolves the colour against
        /// the supplied scheme.
        /// </summary>
        internal System.Windows.Media.GradientStop ToGradientStop(ColorScheme colorScheme)
        {
            return new System.Windows.Media.GradientStop
                {
                    Offset = this.Position,
                    Color = this.Color.ResolveColor(colorScheme)
                };
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        private void notifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler ph = this.PropertyChanged;
            if (ph != null)
            {
                ph(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
