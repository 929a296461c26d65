using System.Collections.Generic;
using System.Globalization;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Spreadsheet
{
    /// <summary>
    /// The spreadsheet data of a VML shape (x:ClientData): the kind of object, and child elements
    /// such as Anchor, Row, Column, Visible or AutoFill. Every child is kept as its name and text,
    /// in order, so the ones not handled here are written back unchanged.
    /// </summary>
    public class ClientData : ShapeElement
    {
        internal const string xmlName = "ClientData";

        readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

        public ObjectType ObjectType { get; set; }

        /// <summary>
        /// The zero-based row of the cell the shape belongs to, or -1 when there is none.
        /// </summary>
        public int Row
        {
            get { return GetInteger("Row"); }
            set { SetValue("Row", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// The zero-based column of the cell the shape belongs to, or -1 when there is none.
        /// </summary>
        public int Column
        {
            get { return GetInteger("Column"); }
            set { SetValue("Column", value.ToString(CultureInfo.InvariantCulture)); }
        }

        int GetInteger(string name)
        {
            foreach (var item in _items)
            {
                if (item.Key == name)
                    return int.Parse(item.Value.Trim(), CultureInfo.InvariantCulture);
            }
            return -1;
        }

        void SetValue(string name, string value)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Key == name)
                {
                    _items[i] = new KeyValuePair<string, string>(name, value);
                    return;
                }
            }
            _items.Add(new KeyValuePair<string, string>(name, value));
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.ExcelNamespace + xmlName))
            {
                ObjectType = c.GetEnum<ObjectType>("ObjectType");
                _items.Clear();
                while (c.ReaderLocalName != null)
                {
                    string name = c.ReaderLocalName;
                    _items.Add(new KeyValuePair<string, string>(name, c.ReadElementString(name)));
                }
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.ExcelNamespace + xmlName))
            {
                c.SetEnum("ObjectType", ObjectType);
                foreach (var item in _items)
                    c.WriteElementString(item.Key, item.Value);
            }
        }
    }
}
