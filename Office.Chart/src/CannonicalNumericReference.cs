/*
 * Reads a numRef element into a formula string, an optional numeric cache and an optional
 * extension, and exposes the formula that was read.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart {
    internal sealed class CannonicalNumericReference : NumericReference {
        /// <summary>
        /// Stays null until ReadXmlCore has run.
        /// </summary>
        private string _formula;

        protected override void ReadXmlCore( ReadContext context ) {
            using( var thisContext = context.Read( "numRef" ) ) {
                _formula = thisContext.ReadElementString( "f" );
                Cache = thisContext.ReadOptionalElementAs<NumericLiteral>( "numCache" );
                // The cache gets this reference as its parent only when a numCache element was
                // present.
                if( Cache != null ) Cache.Parent = this;
                Extension = thisContext.ReadOptionalElement<ExtensionElement>( "extLst" );
            }
        }

        public override IEnumerable<NumericValue> NumericValues {
            get { throw new NotImplementedException(); }
        }

        public override string Formula {
            get { return _formula; }
        }
    }
}
