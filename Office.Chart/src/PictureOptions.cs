/*
 * Holds the five optional pictureOptions settings and moves them between this object and a
 * pictureOptions XML element in one fixed child order. The class has no public members, so its
 * state is set only by ReadXml and used only by WriteXml.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
    public class PictureOptions : IOfficeXmlSerializable
    {
        /// <summary>
        /// All fields are nullable and the read and write calls take no default, so an element that
        /// is absent on read stays null, distinct from false or zero.
        /// </summary>
        private bool? _applyToFront;
        private bool? _applyToSides;
        private bool? _applyToEnd;
        private PictureFormat? _pictureFormat;
        private double? _pictureStackUnit;

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var reader = context.Read("pictureOptions"))
            {
                _applyToFront = reader.ReadOptionalElementBooleanAttribute("applyToFront");
                _applyToSides = reader.ReadOptionalElementBooleanAttribute("applyToSides");
                _applyToEnd = reader.ReadOptionalElementBooleanAttribute("applyToEnd");
                _pictureFormat = reader.ReadOptionalElementEnumAttribute<PictureFormat>("pictureFormat"); 
                _pictureStackUnit = reader.ReadOptionalElementDoubleAttribute("pictureStackUnit");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var writer = context.Write("pictureOptions"))
            {
                writer.WriteOptionalElementBooleanAttribute("applyToFront", _applyToFront);
                writer.WriteOptionalElementBooleanAttribute("applyToSides", _applyToSides);
                writer.WriteOptionalElementBooleanAttribute("applyToEnd", _applyToEnd);
                writer.WriteOptionalElementEnumAttribute<PictureFormat>("pictureFormat", _pictureFormat);
                writer.WriteOptionalElementDoubleAttribute("pictureStackUnit", _pictureStackUnit);
            }
        }
    }
}
