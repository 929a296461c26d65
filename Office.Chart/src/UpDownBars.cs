/*
 * Holds the gap width, the up and down bar formatting and an optional extension for a chart's
 * up-down bars, and reads or writes them as an upDownBars element in that fixed order. Both
 * serialization methods are explicit interface implementations, so they are reached only through
 * IOfficeXmlSerializable.
 */
using Office.Core.Serialization;

namespace Office.Chart {
    public class UpDownBars : IOfficeXmlSerializable {
        #region Properties
        private ExtensionElement _extension;
        public ExtensionElement Extension {
            get { return _extension; }
            set { _extension = value; }
        }

        private int gapWidth;
        /// <summary>
        /// Unlike the date axis properties, these setters raise no change notification.
        /// </summary>
        public int GapWidth {
            get { return gapWidth; }
            set { gapWidth = value; }
        }

        private UpDownBar upBars;
        public UpDownBar UpBars {
            get { return upBars; }
            set { upBars = value; }
        }

        private UpDownBar downBars;
        public UpDownBar DownBars {
            get { return downBars; }
            set { downBars = value; }
        }
        #endregion


        #region Serialization
        void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
            using( ReadContext thisContext = context.Read( "upDownBars" ) ) {
                // A missing gapWidth element yields 150, and the writer below is given the same
                // 150.
                GapWidth = thisContext.ReadOptionalElementIntegerAttribute( "gapWidth", 150 );
                // Either bar element may be absent, which leaves the property null.
                UpBars = thisContext.ReadOptionalElementAs<UpDownBar>( "upBars" );
                DownBars = thisContext.ReadOptionalElementAs<UpDownBar>( "downBars" );
                Extension = thisContext.ReadOptionalElement<ExtensionElement>( "extLst" );
            }
        }

        void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
            using( WriteContext thisContext = context.Write( "upDownBars" ) ) {
                thisContext.WriteOptionalElementIntegerAttribute( "gapWidth", GapWidth, 150 );
                thisContext.WriteOptionalElementAs( UpBars, "upBars" );
                thisContext.WriteOptionalElementAs( DownBars, "downBars" );
                thisContext.WriteOptionalElement( Extension );
            }
        }
        #endregion
    }
}
