/*
 * Holds one stored report default as a typed object and, alongside it, as a string plus the
 * assembly-qualified name of its type. Once both strings are set, the ValueType and StringValue
 * setters re-parse the object through the TypeDescriptor converter, so the two persisted strings
 * may arrive in either order. Setting Value writes its string form back.
 */
namespace Services.Configuration
{
    using System;

    public class ReportDefaultConfiglet : Configlet
    {
        public ReportDefaultConfiglet() {}

        /// <summary>
        /// valueType must not be null. Its assembly-qualified name is stored so that Type.GetType
        /// can resolve it later in SetValue.
        /// </summary>
        public ReportDefaultConfiglet(Type valueType, string name, string reportType)
        {
            ValueType = valueType.AssemblyQualifiedName;
            Name = name;
            ReportType = reportType;
        }

        string _valueType;
        [PropertySettings]
        public string ValueType
        {
            get
            {
                return _valueType;
            }
            set
            {
                _valueType = value;
                // Parsing is skipped until a string exists; if the string comes later, the
                // StringValue setter does the parse.
                if(!string.IsNullOrEmpty(_stringValue))
                {
                    SetValue();
                }
            }
        }

        string _stringValue;
        [PropertySettings]
        public string StringValue
        {
            get
            {
                return _stringValue;
            }
            set
            {
                _stringValue = value;
                if (!string.IsNullOrEmpty(ValueType))
                {
                    SetValue();
                }
            }
        }

        /// <summary>
        /// Example: when ValueType names System.Int32 and _stringValue is "5", _value becomes a
        /// boxed 5. If the type name cannot be resolved or the text does not parse, the exception
        /// propagates out of whichever setter called this.
        /// </summary>
        private void SetValue()
        {
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(Type.GetType(ValueType));
            _value = converter.ConvertFromString(_stringValue);
        }
        
        object _value;
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                // Any exception raised while converting is swallowed. In that case _value is
                // already assigned but _stringValue keeps its old text.
                try
                {
                    var converter = System.ComponentModel.TypeDescriptor.GetConverter(ValueType);
                    _stringValue = converter.ConvertToString(value);
                }
                catch(Exception)
                {

                }
            }
        }

        [PropertySettings]
        public string Name { get; set; }

        [PropertySettings]
        public string DbKey { get; set; }

        public bool IsOldVersion
        {
            // True when DbKey is null or empty.
            get { return string.IsNullOrEmpty(DbKey); }
        }

        string _reportType;
        [PropertySettings]
        public string ReportType
        {
            get
            {
                return _reportType;
            }
            set
            {
                _reportType = value;
                // ReportType is the only property in this class that raises a change notification.
                OnPropertyChanged("ReportType");
            }
        }
    }
}
