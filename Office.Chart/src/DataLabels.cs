/*
 * Holds data-label settings, as used by a series' DataLabels property, and reads and writes them
 * as a dLbls XML element, raising PropertyChanged whenever a public setter runs. In both
 * directions the per-label overrides in Labels come first. Then comes either a single delete
 * element or the full group of format, shape, text, position, visibility, separator and
 * leader-line settings, and last an optional extension list. ReadXml and WriteXml follow the same
 * element order, so a change to one needs the matching change in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    public  class DataLabels : IOfficeXmlSerializable, IShape, INotifyPropertyChanged {
        
        /// <summary>
        /// Element name that ReadXml and WriteXml both use to open the container.
        /// </summary>
        internal const string xmlName = "dLbls";

        public ExtensionElement Extension {
            get { 
                return _extension; 
            }
            set {
                _extension = value;
                notifyPropertyChanged("Extension"); 
            }
        }

        public NumericFormat Format {
            get { 
                return numFmt; 
            }
            set { 
                numFmt = value;
                notifyPropertyChanged("Format"); 
            }
        }

        public ShapeProperties ShapeProperties {
            get { 
                return spPr; 
            }
            set { 
                spPr = value;
                notifyPropertyChanged("ShapeProperties");
            }
        }

        public TextBody TextProperties {
            get { 
                return txPr; 
            }
            set { 
                txPr = value;
                notifyPropertyChanged("TextProperties");
            }
        }

        public DataLabelPosition Position {
            get { 
                return dLblPos; 
            }
            set { 
                dLblPos = value;
                notifyPropertyChanged("Position");
            }
        }

        /// <summary>
        /// The six show flags are nullable, and WriteXml hands each value, null included, to
        /// WriteOptionalElementBooleanAttribute, so here null is kept apart from false.
        /// </summary>
        public bool? LegendKeyVisible {
            get { 
                return showLegendKey; 
            }

            set { 
                showLegendKey = value;
                notifyPropertyChanged("LegendKeyVisible");
            }
        }

        public bool? ValueVisible { 
            get { 
                return showVal; 
            }

            set { 
                showVal = value; 
                notifyPropertyChanged("ValueVisible");
            }
        }

        public bool? CategoryNameVisible { 
            get { 
                return showCatName; 
            }
            set { 
                showCatName = value;
                notifyPropertyChanged("CategoryNameVisible");
            }
        }

        public bool? SeriesNameVisible {
            get { 
                return showSerName; 
            }
            set { 
                showSerName = value;
                notifyPropertyChanged("SeriesNameVisible");
            }
        }

        public bool? PercentVisible { 
            get { 
                return showPercent;
            }
            set { 
                showPercent = value;
                notifyPropertyChanged("PercentVisible");
            }
        }

        public bool? BubbleSizeVisible {
            get { 
                return showBubbleSize;
            }
            set { 
                showBubbleSize = value;
                notifyPropertyChanged("BubbleSizeVisible");
            }
        }

        public string Separator {
            get { 
                return separator; 
            }
            set { 
                separator = value;
                notifyPropertyChanged("Separator");
            }
        }
           
        public ChartLines LeaderLines {
            get { 
                return leaderLines; 
            }
            set { 
                leaderLines = value;
                notifyPropertyChanged("LeaderLines");
            }
        }
           
        /// <summary>
        /// Unlike the show flags this is a plain bool with no unset state, and every write that is
        /// not deleted passes it to the optional boolean writer.
        /// </summary>
        public bool LeaderLinesVisible {
            get { 
                return showLeaderLines; 
            }
            set { 
                showLeaderLines = value;
                notifyPropertyChanged("LeaderLinesVisible"); 
            }
        }

        /// <summary>
        /// Setting this does not clear the other settings: they stay readable on the object, but
        /// WriteXml leaves them out of the output while it is true.
        /// </summary>
        public bool Deleted {
            get {
                return delete;
            }
            set {
                delete = value;
                notifyPropertyChanged("Deleted"); 
            }
        }

        /// <summary>
        /// Per-point label overrides. The setter is private, so outside code gets a list from
        /// ReadXml or changes the returned list in place. The backing field has no initializer, so
        /// it is null on a new instance until ReadXml assigns it.
        /// </summary>
        public List<DataLabel> Labels {
            get {
                return dLbl;
            }
            private set {
                dLbl = value;
                notifyPropertyChanged("Labels"); 
            }
        }

        private ExtensionElement _extension;
        /// <summary>
        /// The only flag with a non-default start value: a new instance shows values, while every
        /// other show flag starts null.
        /// </summary>
        private bool? showVal = true;
        private bool delete;
        private List<DataLabel> dLbl;
        private DataLabelPosition dLblPos;
        private ChartLines leaderLines;
        private NumericFormat numFmt;
        private string separator;
        private bool? showBubbleSize;
        private bool? showCatName;
        private bool showLeaderLines;
        private bool? showLegendKey;
        private bool? showPercent;
        private bool? showSerName;
        private ShapeProperties spPr;
        private TextBody txPr;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var container = context.Read(xmlName))
            {
                // Overrides must come before delete and the settings group, the same order
                // WriteXml uses.
                Labels = container.ReadOptionalWhile<DataLabel>("dLbl");
                // The element after the overrides picks the branch: a delete element stands in for
                // the whole settings group, as WriteXml writes it when Deleted is true.
                if (container.Reader.LocalName == "delete")
                {
                    using (var child = container.Read("delete"))
                    {
                        // A delete element without a val attribute counts as true.
                        Deleted = child.GetOptionalBoolean("val", true);
                    }
                }
                else
                {
                    // This branch assigns fields directly, so these settings raise no
                    // PropertyChanged. Labels, Deleted, LeaderLinesVisible, LeaderLines and
                    // Extension go through their setters and do raise it.
                    numFmt = container.ReadOptionalElement<NumericFormat>("numFmt");
                    spPr = container.ReadOptionalElement<ShapeProperties>("spPr");
                    txPr = container.ReadOptionalElementAs<TextBody>("txPr");
                    // BestFit is passed in both value slots, the same pair WriteXml passes for
                    // this element.
                    dLblPos = container.ReadOptionalElementEnumAttribute<DataLabelPosition>("dLblPos", "val", DataLabelPosition.BestFit, DataLabelPosition.BestFit);

                    showLegendKey = container.ReadOptionalElementBooleanAttribute("showLegendKey");
                    showVal = container.ReadOptionalElementBooleanAttribute("showVal");
                    showCatName = container.ReadOptionalElementBooleanAttribute("showCatName");
                    showSerName = container.ReadOptionalElementBooleanAttribute("showSerName");
                    showPercent = container.ReadOptionalElementBooleanAttribute("showPercent");
                    showBubbleSize = container.ReadOptionalElementBooleanAttribute("showBubbleSize");
                    separator = container.ReadOptionalElementString("separator");

                    // The name is checked before reading, so without a showLeaderLines element
                    // LeaderLinesVisible keeps its current value; present without val it becomes
                    // true.
                    if (container.ReaderLocalName == "showLeaderLines")
                    {
                        using (var child = container.Read("showLeaderLines"))
                        {
                            LeaderLinesVisible = child.GetOptionalBoolean("val", true);
                        }
                    }
                    LeaderLines = container.ReadOptionalElementAs<ChartLines>("leaderLines");
                }
                container.Eat("txPr");
                Extension = container.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Writes in the order ReadXml expects: overrides, then delete or the settings group, then
        /// extLst.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            using (var container = context.Write(xmlName)) 
            {
                // Labels stays null unless ReadXml has assigned it, so on a new instance no
                // override elements are written.
                if (Labels != null)
                    foreach (IOfficeXmlSerializable lbl in Labels)
                        lbl.WriteXml(container);
                // Mirrors the read branch: when delete is true only that element is written and
                // the settings group is skipped.
                if (delete) {
                    container.WriteOptionalElementBooleanAttribute("delete", delete);
                } else {
                    container.WriteOptionalElement(numFmt);
                    container.WriteOptionalElement(spPr);
                    container.WriteOptionalElementAs(txPr, "txPr");

                    container.WriteOptionalElementEnumAttribute<DataLabelPosition>("dLblPos", "val", dLblPos, DataLabelPosition.BestFit, DataLabelPosition.BestFit);
                    container.WriteOptionalElementBooleanAttribute("showLegendKey", showLegendKey);
                    container.WriteOptionalElementBooleanAttribute("showVal", showVal);
                    container.WriteOptionalElementBooleanAttribute("showCatName", showCatName);
                    container.WriteOptionalElementBooleanAttribute("showSerName", showSerName);
                    container.WriteOptionalElementBooleanAttribute("showPercent", showPercent);
                    container.WriteOptionalElementBooleanAttribute("showBubbleSize", showBubbleSize);
                    container.WriteOptionalElementString("separator", separator);

                    container.WriteOptionalElementBooleanAttribute("showLeaderLines", LeaderLinesVisible);
                    container.WriteOptionalElementAs(LeaderLines, "leaderLines");
                }
                container.WriteOptionalElement(Extension);
            }
        }

        #region INotifyPropertyChanged-Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// </summary>
        private void notifyPropertyChanged(String propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
