/*
 * A number format made of a format code string and a numeric id, read from and written to a numFmt
 * element. Equality and hashing use both fields, so the same code with different ids gives
 * distinct formats.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    internal class InternalNumberFormat : IOfficeXmlSerializable
    {
        private string code;
        private int id;

        /// <summary>
        /// Leaves code null and id 0 until ReadXml fills them, so ToString returns null until then.
        /// </summary>
        public InternalNumberFormat()
        {
        }

        public override string ToString()
        {
            return Code;
        }
        public InternalNumberFormat(string formatCode, int id)
        {
            code = formatCode;
            Id = id;
        }

        public override bool Equals(object obj)
        {
            var fb = obj as InternalNumberFormat;
            return fb != null && (code == fb.code && fb.id == id);
        }

        public override int GetHashCode()
        {
            // Adds id to the code's hash; a null code adds nothing, and the sum wraps on overflow
            // in the default unchecked context.
            int h = id;
            if (code != null)
                h += code.GetHashCode();
            return h;

        }

        public string Code
        {
            get { return code; }
        }

        public int Id
        {
            get { return id; }
            set
            {
                id = value;
            }
        }

        internal InternalNumberFormat Clone()
        {
            // A shallow copy is enough because both fields are a string and an int.
            return MemberwiseClone() as InternalNumberFormat;
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("numFmt"))
            {
                // Both attributes are required on read; on write, numFmtId comes before
                // formatCode.
                code = c.GetString("formatCode");
                Id = c.GetInteger("numFmtId");
            }
        }
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("numFmt"))
            {
                c.SetInteger("numFmtId", Id);
                c.SetString("formatCode", Code);
            }
        }
    }
}
