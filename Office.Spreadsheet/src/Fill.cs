namespace Office.Spreadsheet
{
    using Office.Core.Serialization;
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// Represents fill/background properties of a cell.
    /// </summary>
    public abstract class Fill : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets index of the fill in fills collection.
        /// </summary>
        public int Id
        {
            // Plain storage with no change notification; the value is the position in the fills
            // collection, not part of equality here.
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Gets or sets type of the pattern to use in the Pattern property.
        /// </summary>
        public PatternType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        public abstract override int GetHashCode();

        /// <summary>
        /// Checks for deep equality between this Fill and another Fill.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Returns false for null and for any object that is not a Fill, and otherwise hands
            // deep equality to the type-specific override.
            Fill fill = obj as Fill;
            return fill != null && this.Equals(fill);
        }

        /// <summary>
        /// Checks for deep equality between this Fill and another Fill.
        /// </summary>
        public abstract bool Equals(Fill fill);

        /// <summary>
        /// Picks the concrete fill type from the first child of the fill element. A fill element
        /// with no child yields a NullFill, and any other child name throws NotSupportedException.
        /// </summary>
        internal static Fill ReadFill(ReadContext context)
        {
            using (var reader = context.Read("fill"))
            {
                // The marker is added before the switch, so it is already in place when a
                // PatternFill or GradientFill reads its element.
                reader.AddData(FillMarker.Instance);

                switch (reader.ReaderLocalName)
                {
                    case "patternFill":
                        {
                            return reader.ReadElement(() => new PatternFill());
                        }
                    case "gradientFill":
                        return reader.ReadElement(() => new GradientFill());
                    case null:
                        {
                            return new NullFill();
                        }
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        internal void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so the check lets setters notify without any
            // listener attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Both interface members are explicit and only forward to the abstract core methods. Each
        /// subclass supplies its own element handling without exposing these members publicly.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            this.ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            this.WriteXmlCore(context);
        }

        #endregion

        /// <summary>
        /// Background and foreground get the same color, so a solid fill shows that color whichever
        /// of the two a consumer reads.
        /// </summary>
        internal static Fill NewSolidFill(Color color)
        {
            PatternFill fill = new PatternFill();
            fill.BackgroundColor = color;
            fill.ForegroundColor = color;
            fill.Type = PatternType.Solid;

            return fill;
        }

        #region Members

        private int id;
        private PatternType type;

        internal abstract Fill Clone();

        internal abstract void ReadXmlCore(ReadContext context);
        internal abstract void WriteXmlCore(WriteContext context);

        #endregion
    }
}
