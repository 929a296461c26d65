/*
 * Groups the two attribute sets of one VML shape element and creates each set the first time it is
 * accessed, so the getters never return null. ReadXml and WriteXml pass the same context to both
 * sets, shape attributes first and Office attributes second, so both sets read from and write to
 * the same element.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
    class AllShapeAttributes
    {
        ShapeAttributes _shape;
        OfficeShapeAttributes _officeShape;

        public ShapeAttributes ShapeAttributes
        {
            get
            {
                if (_shape == null)
                {
                    _shape = new ShapeAttributes();
                }
                return _shape;
            }
        }

        public OfficeShapeAttributes OfficeShapeAttributes
        {
            get
            {
                if (_officeShape == null)
                {
                    _officeShape = new OfficeShapeAttributes();
                }
                return _officeShape;
            }
        }

        /// <summary>
        /// FillColor forwards to the shape set, so even reading it creates that set if it does not
        /// exist yet.
        /// </summary>
        public string FillColor
        {
            get { return ShapeAttributes.FillColor; }
            set { ShapeAttributes.FillColor = value; }
        }

        public void ReadXml(ReadContext context)
        {
            this.ShapeAttributes.ReadXml(context);
            this.OfficeShapeAttributes.ReadXml(context);
        }

        public void WriteXml(WriteContext context)
        {
            this.ShapeAttributes.WriteXml(context);
            this.OfficeShapeAttributes.WriteXml(context);
        }
    }
}
