/*
 * Reads and writes the "tblBg" element of a table style. Fill and effect are each taken either as
 * inline properties or, when no inline properties are found, as a style matrix reference under
 * "fillRef" or "effectRef". Writing emits whichever of the four values are non-null, in the order
 * fill, fillRef, effect, effectRef.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
    class TableBackgroundStyle : IOfficeXmlSerializable
    {
        #region Consts
        internal const string xmlName = "tblBg";
        #endregion

        #region Public Interface
        /// <summary>
        /// Fill Properties
        /// </summary>
        private FillProperties fill;
        /// <summary>
        /// Effect Properties
        /// </summary>
        private EffectProperties effect;
        /// <summary>
        /// Fill Style
        /// </summary>
        private StyleMatrixReference fillRef;
        /// <summary>
        /// Effect Style
        /// </summary>
        private StyleMatrixReference effectRef;

        #endregion
        public void ReadXml(ReadContext context)
        {
            using (var c = context.Read(xmlName))
            {
                this.fill = FillProperties.ReadFillProperties(c);
                // The reference is only looked for after ReadFillProperties yields null, so after
                // reading at most one of fill and fillRef is set; the same holds for effect and
                // effectRef.
                if (this.fill == null)
                    this.fillRef = c.ReadOptionalElementAs<StyleMatrixReference>("fillRef");
                this.effect = EffectProperties.ReadEffectProperties(c);
                if (this.effect == null)
                    this.effectRef = c.ReadOptionalElementAs<StyleMatrixReference>("effectRef");
            }
        }
        public void WriteXml(WriteContext context)
        {
            using (var c = context.Write(xmlName))
            {
                c.WriteOptionalElement(this.fill);
                c.WriteOptionalElementAs(this.fillRef, "fillRef");
                c.WriteOptionalElement(this.effect);
                c.WriteOptionalElementAs(this.effectRef, "effectRef");
            }
        }
    }
}
