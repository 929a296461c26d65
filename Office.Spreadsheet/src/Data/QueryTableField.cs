/*
 * Holds the settings of one query table field and reads or writes them as a queryTableField XML
 * element through the explicit IOfficeXmlSerializable methods. ReadXml fills the properties from
 * attributes, taking defaults for absent optional ones, and links the field to a table column by
 * looking up tableColumnId among the columns of the Table from the read context. WriteXml writes
 * the same attributes with the same defaults, adds the column link only when TableColumn is set,
 * and then writes any extension list.
 */
using Office.Core.Serialization;
using System.Linq;

namespace Office.Spreadsheet.Data
{
    public class QueryTableField : IOfficeXmlSerializable
    {
        private bool _clipped;
        private ExtensionElement _extension;
        private bool _fillFormulas;
        private int _id;
        private string _name;
        private bool _rowNumbers;
        private TableColumn _tableColumn;

        public TableColumn TableColumn
        {
            get { return _tableColumn; }
            set { _tableColumn = value; }
        }
        public ExtensionElement Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public bool DataBound
        {
            get
            {
                return _dataBound;
            }
            set
            {
                _dataBound = value;
            }
        }
        public bool RowNumbers
        {
            get
            {
                return _rowNumbers;
            }
            set
            {
                _rowNumbers = value;
            }
        }
        public bool FillFormulas
        {
            get
            {
                return _fillFormulas;
            }
            set
            {
                _fillFormulas = value;
            }
        }
        public bool Clipped
        {
            get
            {
                return _clipped;
            }
            set
            {
                _clipped = value;
            }
        }

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read("queryTableField"))
            {
                // The id attribute is read as required, unlike the optional attributes that
                // follow.
                this.Id = c.GetUIntegerAsInteger("id");
                this.Name = c.GetOptionalString("name");
                this.DataBound = c.GetOptionalBoolean("dataBound", true);
                this.RowNumbers = c.GetOptionalBoolean("rowNumbers", false);
                this.FillFormulas = c.GetOptionalBoolean("fillFormulas", false);
                this.Clipped = c.GetOptionalBoolean("clipped", false);
                // A tableColumnId of 0 stands for no linked column, so a column whose own Id is 0
                // cannot be linked, and after reading it TableColumn stays null.
                var id = c.GetOptionalUIntegerAsInteger("tableColumnId", 0);
                if (id != default(int))
                {
                    var data = c.GetData<Table>();
                    // First throws InvalidOperationException if no column in the table has this
                    // id, so the table's columns must be in place before this field is read.
                    this.TableColumn = data.Columns.First(cc => cc.Id == id);
                }
                this.Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write("queryTableField"))
            {
                c.SetUIntegerAsInteger("id", this.Id);
                c.SetOptionalString("name", this.Name);
                // Each default here matches the one ReadXml uses, so the two directions agree on
                // the value of an attribute left out.
                c.SetOptionalBoolean("dataBound", this.DataBound, true);
                c.SetOptionalBoolean("rowNumbers", this.RowNumbers, false);
                c.SetOptionalBoolean("fillFormulas", this.FillFormulas, false);
                c.SetOptionalBoolean("clipped", this.Clipped, false);
                if (this.TableColumn != null)
                {
                    c.SetOptionalUIntegerAsInteger("tableColumnId", this.TableColumn.Id, 0);
                }
                c.WriteOptionalElement(this.Extension);
            }
        }

        #endregion

        /// <summary>
        /// Starts as true, the same default ReadXml uses for dataBound, so a field built in code
        /// and never read is data-bound.
        /// </summary>
        bool _dataBound = true;
    }
}
