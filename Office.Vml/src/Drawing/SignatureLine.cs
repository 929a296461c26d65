/*
 * Reads and writes the Word-namespace signatureline element, holding its VML-namespace ext enum
 * and its issignatureline flag as nullable fields that ReadXmlCore fills and WriteXmlCore passes
 * straight to the optional setters.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;


namespace Office.Vml.Drawing
{
    internal class SignatureLine : ShapeElement
    {
        private Ext? _ext;
        /// <summary>
        /// Both fields stay null until ReadXmlCore runs, so writing a fresh instance passes nulls
        /// to both setters.
        /// </summary>
        private bool? _issignatureline;

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext signatureline = context.Read(VmlConstants.WordNamespace + "signatureline"))
            {
                _ext = signatureline.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _issignatureline = signatureline.GetOptionalBoolean("issignatureline");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext signatureline = context.Write(VmlConstants.WordNamespace + "signatureline"))
            {
                signatureline.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", _ext);
                signatureline.SetOptionalBoolean("issignatureline", _issignatureline);
            }
        }


    }
}
