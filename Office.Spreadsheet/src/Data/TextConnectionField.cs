/*
 * Reads and writes one textField element of a text import connection, holding its type and its
 * position as settable properties.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
    /// <summary>
    /// Text import connection field.
    /// </summary>
    public class TextConnectionField : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Explicit implementation, so this method and WriteXml can only be reached through an
        /// IOfficeXmlSerializable reference.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (context = context.Read("textField"))
            {
                Type = context.GetOptionalEnum<ExternalConnectionType>("type", ExternalConnectionType.General);
                // The attribute is read as unsigned but kept as an int; when it is absent the
                // position is 0 and the type is General.
                Position = context.GetOptionalUIntegerAsInteger("position", 0);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (context = context.Write("textField"))
            {
                context.SetOptionalEnum("type", Type, ExternalConnectionType.General);
                // The defaults match those in ReadXml.
                context.SetOptionalUIntegerAsInteger("position", Position, 0);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the position of this connection field.
        /// </summary>
        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Gets the type of this connection field.
        /// </summary>
        public ExternalConnectionType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion

        int _position;
        ExternalConnectionType _type;
    }
}
