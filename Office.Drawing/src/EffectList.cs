/*
 * Holds the optional effects of an "effectLst" element, with one slot per kind of effect, and a
 * slot stays null when its child is absent. ReadXmlCore fills every slot from the children in a
 * fixed order. WriteXmlCore hands the eight slots to WriteOptionalElement in that same order, so a
 * list that is read and written again keeps its child order. For drawing, BitmapEffect turns only
 * the outer shadow into a WPF effect.
 */
using System.Windows.Media.Effects;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class EffectList : EffectProperties
    {
        BlurEffect blur;
        FillOverlayEffect fillOverlay;
        GlowEffect glow;
        InnerShadowEffect innerShadow;
        OuterShadowEffect outerShadow;
        PresetShadowEffect prstShdw;
        ReflectionEffect reflection;
        SoftEdgesEffect softEdge;

        public PresetShadowEffect PresetShadow
        {
            get { return prstShdw; }
            set { prstShdw = value; }
        }

        public GlowEffect Glow
        {
            get { return glow; }
            set { glow = value; }
        }

        public FillOverlayEffect FillOverlay
        {
            get { return fillOverlay; }
            set { fillOverlay = value; }
        }


        public OuterShadowEffect OuterShadow
        {
            get { return outerShadow; }
            set { outerShadow = value; }
        }

        public InnerShadowEffect InnerShadow
        {
            get { return innerShadow; }
            set { innerShadow = value; }
        }

        public ReflectionEffect Reflection
        {
            get { return reflection; }
            set { reflection = value; }
        }


        public BlurEffect Blur
        {
            get { return blur; }
            set { blur = value; }
        }

        public SoftEdgesEffect SoftEdge
        {
            get { return softEdge; }
            set { softEdge = value; }
        }

        /// <summary>
        /// Only the outer shadow is converted, using the given color scheme for its color. The
        /// other seven effects are ignored here, and with no outer shadow the result is null, so
        /// callers must allow a null effect.
        /// </summary>
        public BitmapEffect BitmapEffect(ColorScheme colorScheme)
        {
            if(this.OuterShadow != null)
                return OuterShadow.BitmapEffect(colorScheme);
            return null;
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var rc = context.Read("effectLst"))
            {
                // Every property is assigned on each read, so a child missing from this element
                // overwrites any earlier value with what ReadOptionalElement gives for an absent
                // child.
                this.Blur = rc.ReadOptionalElement<BlurEffect>("blur");
                this.FillOverlay = rc.ReadOptionalElement<FillOverlayEffect>("fillOverlay");
                this.Glow = rc.ReadOptionalElement<GlowEffect>("glow");
                this.InnerShadow = rc.ReadOptionalElement<InnerShadowEffect>("innerShdw");
                this.OuterShadow = rc.ReadOptionalElement<OuterShadowEffect>("outerShdw");
                this.PresetShadow = rc.ReadOptionalElement<PresetShadowEffect>("prstShdw");
                this.Reflection = rc.ReadOptionalElement<ReflectionEffect>("reflection");
                this.SoftEdge = rc.ReadOptionalElement<SoftEdgesEffect>("softEdge");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var rc = context.Write("effectLst"))
            {
                // This is the same order as ReadXmlCore; changing one order without the other
                // changes the child order in the written XML.
                rc.WriteOptionalElement(this.Blur);
                rc.WriteOptionalElement(this.FillOverlay);
                rc.WriteOptionalElement(this.Glow);
                rc.WriteOptionalElement(this.InnerShadow);
                rc.WriteOptionalElement(this.OuterShadow);
                rc.WriteOptionalElement(this.PresetShadow);
                rc.WriteOptionalElement(this.Reflection);
                rc.WriteOptionalElement(this.SoftEdge);
            }
        }
    }
}
