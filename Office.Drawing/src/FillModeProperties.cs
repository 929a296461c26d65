/*
 * Abstract base for the modes that fit an image into its brush. The explicit
 * IOfficeXmlSerializable methods forward to the abstract ReadXmlCore and WriteXmlCore that each
 * mode implements. The static reader picks the mode from the current element name and then lets
 * that mode read the element itself.
 */
using System;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Describes the mode used to fill an image
    /// </summary>
    public abstract class FillModeProperties : IOfficeXmlSerializable
    {
        internal abstract void ReadXmlCore( ReadContext context );
        internal abstract void WriteXmlCore( WriteContext context );
        
        void IOfficeXmlSerializable.ReadXml( ReadContext context )
        {
 	        ReadXmlCore( context );
        }

        void IOfficeXmlSerializable.WriteXml( WriteContext context )
        {
            WriteXmlCore( context );
        }

        /// <summary>
        /// Applies the fill mode properties to the <see cref="ImageBrush"/> used by and image shape
        /// </summary>
        /// <param name="brush">The ImageBrush to update</param>
        public abstract void Apply( ImageBrush brush );

        internal static FillModeProperties ReadOptionalFillModeProperties( ReadContext ccc )
        {
            // A reader with no current element name yields null, which is how an absent fill mode
            // is reported.
            if( ccc.ReaderLocalName == null )
                return null;
            // "tile" maps to TileInfoProperties and "stretch" to StretchInfoProperties, and each
            // reads its own element from the same context.
            switch( ccc.ReaderLocalName )
            {
                case "tile":
                    {
                        var r = new TileInfoProperties( );
                        r.ReadXmlCore( ccc );
                        return r;
                    }
                case "stretch":
                    {
                        var r = new StretchInfoProperties( );
                        r.ReadXmlCore( ccc );
                        return r;
                    }
                default: 
                    // Any other name throws NotSupportedException carrying the unrecognized name.
                    throw new NotSupportedException( ccc.ReaderLocalName );
            }
        }

    }
}
