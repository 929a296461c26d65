using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
    /// <summary>
    /// A parameter for an external data parameter connection.
    /// </summary>
    public class ConnectionParameter : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Reads this object from a stream with the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("parameter"))
            {
                // Absent attributes fall back to the same defaults WriteXml omits: sqlType 0,
                // ParameterType.Prompt and refreshOnChange false.
                Name = c.GetOptionalString("name");
                SqlType = c.GetOptionalInteger("sqlType", 0);
                ParameterType = c.GetOptionalEnum("parameterType", ParameterType.Prompt);
                RefreshOnChange = c.GetOptionalBoolean("refreshOnChange", false);
                Prompt = c.GetOptionalString("prompt");
                // Each typed value attribute that is present overwrites Value. If several appear,
                // the last in the order boolean, double, integer, string wins.
                var _b = c.GetOptionalBoolean("boolean");
                if (_b != null)
                    Value = (bool)_b;

                var _d = c.GetOptionalDouble("double");
                if (_d != null)
                    Value = (double)_d;

                var _i = c.GetOptionalInteger("integer");
                if (_i != null)
                    Value = (int)_i;

                var _s = c.GetOptionalString("string");
                if (_s != null)
                    Value = (string)_s;

                // A cell reference is not looked up while parsing. It is queued on the
                // WorkbookResolver and resolved after reading.
                _s = c.GetOptionalString("cell");
                if (_s != null)
                {
                    var ws = c.GetData<Worksheet>();
                    var wb = c.GetData<Workbook>();

                    var action = new SimpleAction(() =>
                        {
                            Expressions.RangeReference rr = null;

                            // A reference read inside a worksheet is resolved relative to that
                            // sheet; otherwise it is resolved against the workbook.
                            if (ws != null)
                                rr = ws.GetRangeReference(_s);
                            else
                                rr = wb.GetRangeReference(_s);

                            // Value becomes the top-left cell of the referenced range, which
                            // WriteXml writes back as that cell's label.
                            Value = rr.Range[0, 0];
                        });

                    c.GetData<WorkbookResolver>().ResolveActions.Add(action);
                }
            }
        }

        /// <summary>
        /// Writes this object to a stream with the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("parameter"))
            {
                c.SetOptionalString("name", Name);
                c.SetOptionalInteger("sqlType", SqlType, 0);
                c.SetOptionalEnum("parameterType", ParameterType, ParameterType.Prompt);
                c.SetOptionalBoolean("refreshOnChange", RefreshOnChange, false);
                c.SetOptionalString("prompt", Prompt);
                // Only bool, double, int, string and Cell values are written. A null or any other
                // type leaves no value attribute.
                if (Value is bool)
                    c.SetBoolean("boolean", (bool)Value);
                if (Value is double)
                    c.SetDouble("double", (double)Value);
                if (Value is int)
                    c.SetInteger("integer", (int)Value);
                if (Value is string)
                    c.SetString("string", (string)Value);
                if (Value is Cell)
                    c.SetString("cell", ((Cell)Value).Label);
            }
        }

        #endregion
        string _name;
        int _sqlType;
        ParameterType _parameterType;
        bool _refreshOnChange;
        string _prompt;
        object _value;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the type of the SQL.
        /// </summary>
        /// <value>The type of the SQL.</value>
        public int SqlType
        {
            get { return _sqlType; }
            set { _sqlType = value; }
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>The type of the parameter.</value>
        public ParameterType ParameterType
        {
            get { return _parameterType; }
            set { _parameterType = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [refresh on change].
        /// </summary>
        /// <value><c>true</c> if [refresh on change]; otherwise, <c>false</c>.</value>
        public bool RefreshOnChange
        {
            get { return _refreshOnChange; }
            set { _refreshOnChange = value; }
        }

        /// <summary>
        /// Gets or sets the prompt.
        /// </summary>
        /// <value>The prompt.</value>
        public string Prompt
        {
            get { return _prompt; }
            set { _prompt = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
