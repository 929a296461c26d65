/*
 * A formula string with an array flag, read from and written to an element whose name the caller
 * gives. The array flag defaults to false and is left out on write when false.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class TableFormula : IOfficeXmlSerializableAs
    {
        bool _array;
        string _value;

        public void ReadXmlAs(string name, ReadContext context)
        {
            using (var c = context.Read(name))
            {
                _array = c.GetOptionalBoolean("array", false);
                // The formula is the element's text content, not an attribute.
                _value = c.ReadString();
            }
        }

        public void WriteXmlAs(string name, WriteContext context)
        {
            using (var c = context.Write(name))
            {
                c.SetOptionalBoolean("array", _array, false);
                c.WriteString(_value);
            }
        }
    }
}
