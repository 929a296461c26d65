/*
 * Keeps a color scale as two observable lists, one of condition value objects and one of colors,
 * and maps them to and from a single colorScale XML element. Its children are read and written as
 * all cfvo entries followed by all colors. Clone returns a scale whose lists are independent of
 * this one.
 */
using Office.Core.Serialization;
using System.Collections.ObjectModel;

namespace Office.Spreadsheet
{
    internal class ColorScale : IOfficeXmlSerializable
    {
        const string xmlName = "colorScale";
        private readonly ObservableCollection<ConditionalFormatValueObject> _conditions = new ObservableCollection<ConditionalFormatValueObject>();
        private readonly ObservableCollection<SpreadsheetColor> _colors = new ObservableCollection<SpreadsheetColor>();

        internal ColorScale()
        { }

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext colorContext = context.Read(xmlName))
            {
                // The loop stops at the first element not named cfvo, so every condition must come
                // before the colors.
                while (colorContext.ReaderLocalName == "cfvo")
                    Conditions.Add(colorContext.ReadElement<ConditionalFormatValueObject>());

                // The first color is read without checking the element name. The loop below then
                // takes only further elements named color.
                Colors.Add(SpreadsheetColor.ReadColor("color", colorContext));
                
                while(colorContext.ReaderLocalName == "color")
                    Colors.Add(SpreadsheetColor.ReadColor("color", colorContext));
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext colorContext = context.Write(xmlName))
            {
                foreach (ConditionalFormatValueObject cfvo in Conditions)
                    colorContext.WriteElement(cfvo);

                // Colors are written after all conditions, in the order ReadXml expects them back.
                foreach (SpreadsheetColor color in Colors)
                    color.WriteXmlAs("color", colorContext);
            }
        }

        public ObservableCollection<ConditionalFormatValueObject> Conditions
        {
            get { return _conditions; }
        }

        #endregion


        private ColorScale(ObservableCollection<ConditionalFormatValueObject> conditions, ObservableCollection<SpreadsheetColor> colors)
        {
            _conditions = conditions;
            _colors = colors;
        }

        public ObservableCollection<SpreadsheetColor> Colors
        {
            get { return _colors; }
        }

        public ColorScale Clone() 
        {
            // New collections are built from the current items, so adding or removing entries on
            // the clone leaves this instance's lists unchanged.
            var colorScale = new ColorScale(new ObservableCollection<ConditionalFormatValueObject>(Conditions), new ObservableCollection<SpreadsheetColor>(Colors));
            return(colorScale);
        }
    }
}
