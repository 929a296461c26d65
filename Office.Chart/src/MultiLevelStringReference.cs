/*
 * Reads and writes references to multi-level string data held under a multiLvlStrRef element.
 * Reading goes through a factory found in the read context, which chooses the concrete reference
 * and then lets it read its own element. The canonical subclass keeps the formula, an optional
 * cached data block and an optional extension, and writing emits the formula and extension.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart {
    public abstract class MultiLevelStringReference : DataSource {
        public abstract string Formula { get; }

        #region Serialization
        internal static MultiLevelStringReference ReadMultiLevelStringReference( ReadContext context ) {
            // The context's reference factory decides the concrete type, so the caller gets
            // whichever reference kind the context is set up to create.
            var reference = ReadContextData.GetReferenceFactory( context ).CreateMultiLevelStringReference();
            reference.ReadXmlCore( context );
            return reference;
        }

        protected override void WriteXmlCore( WriteContext context ) {
            using( WriteContext thisContext = context.Write( "multiLvlStrRef" ) ) {
                thisContext.WriteElementString( "f", Formula );
                thisContext.WriteOptionalElement( Extension );
            }
        }
        #endregion
    }

    

    sealed class CannonicalMultiLevelStringReference : MultiLevelStringReference {
        #region Serialization
        internal const string xmlName = "multiLvlStrRef";

        private string _formula;

        public override IEnumerable<object> Values {
            get { throw new NotImplementedException(); }
        }

        protected override void ReadXmlCore( ReadContext context ) {
            using( ReadContext thisContext = context.Read( xmlName ) ) {
                _formula = thisContext.ReadElementString( "f" );
                // The multiLvlStrCache element is optional and is kept in a private field.
                MultiLevelStringData = thisContext.ReadOptionalElement<MultiLvlStrData>( "multiLvlStrCache" );
                Extension = thisContext.ReadOptionalElement<ExtensionElement>( "extLst" );
            }
        }
        #endregion

        public override string Formula {
            get { return _formula; }
        }

        private MultiLvlStrData MultiLevelStringData;
    }
}
