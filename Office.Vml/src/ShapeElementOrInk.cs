/*
 * Wraps either an Ink or a ShapeElement; each constructor sets one property and leaves the other
 * null.
 */
namespace Office.Vml
{
    internal class ShapeElementOrInk
    {
        public Drawing.Ink Ink { get; set; }
        public ShapeElement Element { get; set; }

        public ShapeElementOrInk(Drawing.Ink ink)
        {
            this.Ink = ink;
        }
        public ShapeElementOrInk(ShapeElement element)
        {
            this.Element = element;
        }
    }
}
