using System;
using System.ComponentModel;

using Office.Drawing;
using Office.Core.Serialization;

namespace Office.Chart {
    /// <summary>
    /// One data label of a chart, identified by its index. A deleted label carries only its index,
    /// the delete flag and extensions. All display settings are skipped in both directions.
    /// </summary>
    public class DataLabel : IOfficeXmlSerializable, INotifyPropertyChanged, IShape {
        #region Variables
        private ExtensionElement _extension;
        /// <summary>
        /// Only written when true. A false value is expressed by leaving the delete element out.
        /// </summary>
        private bool delete;
        private DataLabelPosition dLblPos;
        private int idx;
        private Layout layout;
        private ChartFormat numFmt;
        private string _separator;
        private bool _showBubbleSize;
        private bool _showCatName;
        private bool _showLegendKey;
        private bool _showPercent;
        private bool _showSerName;
        private bool _showVal;
        private ShapeProperties _spPr;
        private Text _tx;
        private TextBody _txPr;
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets the extension.
        /// </summary>
        /// <remarks>
        /// Extensions are used to extend
        /// the chart specification for
        /// applications to include
        /// elements and attributes that
        /// are not defined within the
        /// chart specification itself.
        /// </remarks>
        /// <value>The extension.</value>
        public ExtensionElement Extension {
            get { return _extension; }
            set {
                this._extension = value;
                this.notifyPropertyChanged("Extension");
            }
        }
        /// <summary>
        /// Gets/Sets the format of the data labels.
        /// </summary>
        public ChartFormat Format {
            get { return this.numFmt; }
            set {
                this.numFmt = value;
                this.notifyPropertyChanged("Format");
            }
        }
        /// <summary>
        /// Gets/Sets the shape properties.
        /// </summary>
        public ShapeProperties ShapeProperties {
            get { return _spPr; }
            set {
                this._spPr = value;
                this.notifyPropertyChanged("ShapeProperties");
            }
        }
        /// <summary>
        /// Gets/Sets the text properties.
        /// </summary>
        public TextBody TextProperties {
            get { return this._txPr; }
            set {
                _txPr = value;
                this.notifyPropertyChanged("TextProperties");
            }
        }
        /// <summary>
        /// Gets/Sets the position of the data
        /// label.
        /// </summary>
        public DataLabelPosition Position {
            get { return dLblPos; }
            set {
                dLblPos = value;
                this.notifyPropertyChanged("Position");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label should
        /// show the legend keys.
        /// </summary>
        public bool LegendKeyVisible {
            get { return _showLegendKey; }
            set {
                this._showLegendKey = value;
                this.notifyPropertyChanged("LegendKeyVisible");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label should
        /// show the values.
        /// </summary>
        public bool ValueVisible {
            get { return _showVal; }
            set {
                this._showVal = value;
                this.notifyPropertyChanged("ValueVisible");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data should show
        /// the category name.
        /// </summary>
        public bool CategoryNameVisible {
            get { return this._showCatName; }
            set {
                this._showCatName = value;
                this.notifyPropertyChanged("CategoryNameVisible");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label should
        /// show the series name.
        /// </summary>
        public bool SeriesNameVisible {
            get { return _showSerName; }
            set {
                _showSerName = value;
                this.notifyPropertyChanged("SeriesNameVisible");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label should
        /// show the percentages.
        /// </summary>
        public bool PercentVisible {
            get { return _showPercent; }
            set {
                _showPercent = value;
                this.notifyPropertyChanged("PercentVisible");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label
        /// should show the bubble size.
        /// </summary>
        public bool BubbleSizeVisible {
            get { return _showBubbleSize; }
            set {
                _showBubbleSize = value;
                this.notifyPropertyChanged("BubbleSizeVisible");
            }
        }
        /// <summary>
        /// Gets/Sets the separator used when
        /// there are multiple data labels shown.
        /// </summary>
        public string Separator {
            get { return _separator; }
            set {
                _separator = value;
                this.notifyPropertyChanged("Separator");
            }
        }
        /// <summary>
        /// Gets/Sets text elements of the data
        /// label.
        /// </summary>
        public Text Text {
            get { return _tx; }
            set {
                _tx = value;
                this.notifyPropertyChanged("Text");
            }
        }
        /// <summary>
        /// Gets/Sets the layout of the data label.
        /// </summary>
        public Layout Layout {
            get { return this.layout; }
            set {
                this.layout = value;
                this.notifyPropertyChanged("Layout");
            }
        }
        /// <summary>
        /// Gets/Sets whether the data label
        /// is deleted (non-displayed).
        /// </summary>
        public bool Deleted {
            get { return this.delete; }
            set {
                this.delete = value;
                this.notifyPropertyChanged("Deleted");
            }
        }
        /// <summary>
        /// Gets the index of this data label.
        /// </summary>
        public int Index {
            get { return idx; }
            private set {
                this.idx = value;
                this.notifyPropertyChanged("Index");
                this.notifyPropertyChanged("Index");
            }
        }
        #endregion
        #region IOfficeXmlSerializable Members
        #region IOfficeXmlSerializable Members
        /// <summary>
        /// The idx element is read unconditionally and must come first. The remaining reads follow
        /// a fixed element order that mirrors WriteXml, so reordering either side breaks
        /// round-tripping.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            using(ReadContext reader = context.Read("dLbl")) {
                using(ReadContext index = reader.Read("idx"))
                    Index = index.GetUIntegerAsInteger("val");
                // After idx the reader sits on the next element, so that element's name decides
                // between the deleted form and the full set of display settings.
                if(reader.Reader.LocalName == "delete")
                    using(ReadContext dlt = reader.Read("delete"))
                        Deleted = dlt.GetBoolean("val");
                else {
                    // In this branch Deleted is not touched, so it keeps whatever value it had
                    // before reading.
                    this.Layout = reader.ReadOptionalElement<Layout>("layout");
                    // Text is assigned through its field, so no Text change is raised, unlike the
                    // neighbouring values.
                    this._tx = reader.ReadOptionalElement<Text>("tx");
                    this.Format = reader.ReadOptionalElement<ChartFormat>("numFmt");
                    this.ShapeProperties = reader.ReadOptionalElement<ShapeProperties>("spPr");
                    this.TextProperties = reader.ReadOptionalElementAs<TextBody>("txPr");
                    // Top is the fallback when dLblPos is absent, and the same value is passed in
                    // WriteXml. Change both together.
                    this.Position = reader.ReadOptionalElementEnumAttribute("dLblPos", DataLabelPosition.Top);
                    // Each absent show flag reads as false. Because these values go through their
                    // setters, reading raises one change notice per property.
                    this.LegendKeyVisible = reader.ReadOptionalElementBooleanAttribute("showLegendKey", false);
                    this.ValueVisible = reader.ReadOptionalElementBooleanAttribute("showVal", false);
                    this.CategoryNameVisible = reader.ReadOptionalElementBooleanAttribute("showCatName", false);
                    this.SeriesNameVisible = reader.ReadOptionalElementBooleanAttribute("showSerName", false);
                    this.PercentVisible = reader.ReadOptionalElementBooleanAttribute("showPercent", false);
                    this.BubbleSizeVisible = reader.ReadOptionalElementBooleanAttribute("showBubbleSize", false);
                    this.Separator = reader.ReadOptionalElementString("separator");
                }
                // extLst is read in both branches, after either the delete flag or the display
                // settings.
                this.Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            using(WriteContext writer = context.Write("dLbl"))  {
                // The unsigned cast turns a negative index into a large value in an unchecked
                // context; for example, -1 becomes 4294967295. Index has a private setter and is
                // only assigned while reading.
                writer.WriteElementUIntegerAttribute("idx", (uint)this.Index);
                // A deleted label skips every display element, so settings held on the object are
                // not saved while it stays deleted.
                if(this.Deleted)
                    writer.WriteOptionalElementBooleanAttribute("delete", true);
                else {
                    writer.WriteOptionalElement(this.Layout);
                    writer.WriteOptionalElement(this.Text);
                    writer.WriteOptionalElement(this.Format);
                    writer.WriteOptionalElement(this.ShapeProperties);
                    writer.WriteOptionalElementAs(this.TextProperties, "txPr");
                    writer.WriteOptionalElementEnumAttribute("dLblPos", this.Position, DataLabelPosition.Top);
                    writer.WriteOptionalElementBooleanAttribute("showLegendKey", this.LegendKeyVisible);
                    writer.WriteOptionalElementBooleanAttribute("showVal", this.ValueVisible);
                    writer.WriteOptionalElementBooleanAttribute("showCatName", this.CategoryNameVisible);
                    writer.WriteOptionalElementBooleanAttribute("showSerName", this.SeriesNameVisible);
                    writer.WriteOptionalElementBooleanAttribute("showPercent", this.PercentVisible);
                    writer.WriteOptionalElementBooleanAttribute("showBubbleSize", this.BubbleSizeVisible);
                    writer.WriteOptionalElementString("separator", this.Separator);
                }
                // Written after either branch, matching where ReadXml expects extLst.
                writer.WriteOptionalElement(this.Extension);
            }
        }
        #endregion
        #endregion
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        /// <summary>
        /// Fires the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        private void notifyPropertyChanged(string propertyName) {
            // With no subscribers the event is null, so the check avoids invoking a null delegate.
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
