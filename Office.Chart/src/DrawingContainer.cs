/*
 * Represents a shape anchored in a chart drawing, with a relative variant placed by two markers
 * and an absolute-size variant holding a start marker and a size. ReadAnchor picks the subclass
 * from the current element name and reads it through the context. Each subclass reads its own
 * markers first and then calls ReadXmlBase for the anchored content. The serialization interface
 * members forward to the abstract core methods that the subclasses override.
 */
using System;
using Office.Core.Serialization;
using Office.Drawing;
using Office.Chart.Serialization;

namespace Office.Chart {
    public abstract class DrawingAnchor : IOfficeXmlSerializable {
        private IAnchored _content;

        public IAnchored Content {
            get { return _content; }
            set { _content = value; }
        }

        #region Serialization Methods

        void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
            ReadXmlCore( context );
        }

        void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
            WriteXmlCore( context );
        }

        public static DrawingAnchor ReadAnchor( ReadContext context ) {
            // Dispatch is on the local name only. A null name yields null, and any name other than
            // the two anchor names throws NotSupportedException.
            switch( context.ReaderLocalName ) {
                case null:
                    return null;
                case "relSizeAnchor":
                    return context.ReadElement<DrawingRelativeAnchor>();
                case "absSizeAnchor":
                    return context.ReadElement<DrawingAbsoluteSizeAnchor>();
                default:
                    throw new NotSupportedException();
            }
        }

        internal void ReadXmlBase( ReadContext context ) {
            // A shape reader supplied through the context data takes precedence; without one, a
            // new ShapeHelper reads the content.
            IShapeReader reader = context.GetData<IShapeReader>();
            if( reader == null ) {
                reader = new ShapeHelper();
            }
            // Called after the subclass has read its markers, so the content follows them in the
            // element.
            Content = reader.ReadContent( context );
        }

        internal void WriteXmlBase( WriteContext context ) {
            context.WriteElement( Content );
        }

        internal abstract void ReadXmlCore( ReadContext context );
        internal abstract void WriteXmlCore( WriteContext context );

        #endregion Serialization Methods

    }

    class DrawingRelativeAnchor : DrawingAnchor {
        #region Properties
        private AnchorMarker _fnom;
        public AnchorMarker From {
            get { return _fnom; }
            set { _fnom = value; }
        }

        private AnchorMarker _to;
        public AnchorMarker To {
            get { return _to; }
            set { _to = value; }
        }
        #endregion

        #region Serialization
        internal override void ReadXmlCore( ReadContext context ) {
            // The element name carries the chart drawing namespace, while ReadAnchor matches the
            // bare local name relSizeAnchor.
            using( ReadContext thisContext = context.Read( ChartConstants.ChartDrawingNamespace + "relSizeAnchor" ) ) {
                From = thisContext.ReadElementAs<AnchorMarker>( "from" );
                To = thisContext.ReadElementAs<AnchorMarker>( "to" );
                ReadXmlBase( thisContext );
            }
        }

        internal override void WriteXmlCore( WriteContext context ) {
            using( WriteContext thisContext = context.Write( ChartConstants.ChartDrawingNamespace + "relSizeAnchor" ) ) {
                // Writes from, to and then the content, the same order ReadXmlCore reads them in.
                thisContext.WriteElementAs( From, "from" );
                thisContext.WriteElementAs( To, "to" );
                WriteXmlBase( thisContext );
            }
        }

        #endregion
    }

    class DrawingAbsoluteSizeAnchor : DrawingAnchor {
        #region Properties
        private PositiveSize2D _ext;
        private Marker _from;
        public Marker From {
            get { return _from; }
            set { _from = value; }
        }
        public PositiveSize2D Size {
            get { return _ext; }
            set { _ext = value; }
        }
        #endregion

        #region Serialization
        internal override void ReadXmlCore( ReadContext context ) {
            using( ReadContext thisContext = context.Read( "absSizeAnchor" ) ) {
                throw new NotImplementedException();
            }
        }

        internal override void WriteXmlCore( WriteContext context ) {
            throw new NotImplementedException();
        }

        #endregion
    }
}
