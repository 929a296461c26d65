/*
 * Abstract base for shapes that reads and writes rotation and size through the transform of the
 * ShapeProperties a derived class supplies. XML reading and writing are handed on to that class's
 * core methods. Width and Height raise PropertyChanged, but RotationAngle does not. BitmapEffect
 * turns an EffectList, when one is present, into a WPF effect.
 */
using System.ComponentModel;
using System.Windows.Media.Effects;
using Office.Core.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// ShapeBase represents the behavior that allows one to position and size a shape.
    /// </summary>
    public abstract class ShapeBase : IAnchored, IOfficeXmlSerializable, INotifyPropertyChanged
    {
        public abstract ShapeProperties ShapeProperties { get; set; }

        protected abstract void ReadXmlCore(ReadContext context);

        protected abstract void WriteXmlCore(WriteContext context);

        #region IAnchored Members

        public double RotationAngle
        {
            // ShapeProperties must not be null here or in the size properties, because they
            // dereference it directly. BitmapEffect is the only member that checks for null.
            get { return ShapeProperties.SafeXfrm.RotationAngle; }
            set { ShapeProperties.SafeXfrm.RotationAngle = value; }
        }

        public virtual double Width
        {
            get { return ShapeProperties.SafeXfrm.Size.Width; }
            set
            {
                // Virtual so a derived class can react to size changes. An override that skips the
                // base call also skips the notification.
                ShapeProperties.SafeXfrm.Size.Width = value;
                NotifyPropertyChanged("Width");
            }
        }

        public virtual double Height
        {
            get { return ShapeProperties.SafeXfrm.Size.Height; }
            set
            {
                ShapeProperties.SafeXfrm.Size.Height = value;
                NotifyPropertyChanged("Height");
            }
        }

        #endregion

        public void ReadXml(ReadContext context)
        {
            // Only delegates to ReadXmlCore; derived classes do the actual element handling there
            // and in WriteXmlCore.
            ReadXmlCore(context);
        }

        public void WriteXml(WriteContext context)
        {
            WriteXmlCore(context);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BitmapEffect BitmapEffect(ColorScheme colorScheme)
        {
            if (ShapeProperties == null)
                return null;

            // Only an EffectList yields an effect; any other kind of EffectProperties, or none at
            // all, gives null.
            var effectList = ShapeProperties.EffectProperties as EffectList;
            if (effectList == null)
                return null;

            return effectList.BitmapEffect(colorScheme);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
