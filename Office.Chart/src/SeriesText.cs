/*
 * Represents a chart series' text, which is either a literal string or a string reference, and
 * serializes it as a "tx" element. Assigning a non-null literal through Value drops the reference,
 * and assigning a non-null reference drops the literal. ActualValue prefers the literal and
 * otherwise uses the reference's first string. While a reference is attached, its property changes
 * reach this object's listeners as changes to ActualValue and Value.
 */
using System; 
using Office.Core.Serialization; 
using System.ComponentModel; 


namespace Office.Chart 
{ 
    public class SeriesText : IOfficeXmlSerializable, INotifyPropertyChanged
    { 
        #region Declarations
        StringReference _strRef;
        /// <summary>
        /// Literal text; while it is non-null it takes precedence over the reference in
        /// ActualValue.
        /// </summary>
        string _value; 
        #endregion
        
        #region Constructors
        public SeriesText()
        { 
        } 

        public SeriesText(string value)
        {
            _value = value;
        }
        #endregion 


        #region Properties 
        /// <summary>
        /// Routes through StringReference, so assignments here also rewire the change subscription
        /// and clear the literal.
        /// </summary>
        public StringReference Reference 
        { 
            get { return StringReference; } 
            set { StringReference = value; } 
        }

        internal StringReference StringReference
        {
            get { return _strRef ; }
            set
            {
                // Detach the outgoing reference first so it stops forwarding changes here;
                // removing a freshly built delegate works because delegates with the same target
                // and method compare equal.
                if(_strRef != null)
                {
                    _strRef.PropertyChanged -= new PropertyChangedEventHandler(_strRef_PropertyChanged);
                } 
                
                _strRef = value; 
                if (_strRef != null)
                { 
                     _strRef.PropertyChanged += new PropertyChangedEventHandler(_strRef_PropertyChanged); ;
                }  
                // Assigning null leaves the literal untouched.
                if (value != null)
                { 
                    _value = null; 
                } 
            }
        }
        
        public string Value 
        { 
            get { return _value; }
            set 
            {
                _value = value; 
                if (value != null) 
                { 
                    Reference = null; 
                } 
            }
        } 
    
        public string ActualValue 
        { 
            get
            { 
                // The literal wins; otherwise the reference's first StringValue is returned, so
                // values "Sales", "Q1" give "Sales", and an empty sequence or no source gives
                // null.
                if (_value != null) 
                { 
                    return _value;
                }
                if (_strRef != null)
                {
                    foreach (StringValue v in _strRef.StringValues) 
                    {  
                        return v.Value;  
                    }  
                }
                return null; 
            }
        }
        #endregion 
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion 
    #region Implements IxmlSerialize 
        void IOfficeXmlSerializable.ReadXml(ReadContext context) 
        { 
            using (ReadContext rt = context.Read("tx")) 
            { 
                rt.PassAttributes();
                // The first child of "tx" selects the form, and any name besides "strRef" or "v"
                // throws NotSupportedException.
                switch (rt.ReaderLocalName) 
                {
                    case "strRef":
                        // Uses the setter so the loaded reference gets subscribed and any literal
                        // is cleared, whereas the "v" case below sets the field without detaching
                        // a reference.
                        StringReference = StringReference.ReadStringReference(rt);
                        break;
                    case "v": 
                        _value = rt.ReadElementString("v");
                        break;
                    default:
                        throw new NotSupportedException();
                } 
            }
        }       

        void IOfficeXmlSerializable.WriteXml(WriteContext context) 
        { 
            using (WriteContext wt = context.Write("tx")) 
            {  
                if (StringReference != null) 
                { 
                    wt.WriteElement(StringReference); 
                } 
                 
                if (_value != null) 
                { 
                    wt.WriteElementString("v", _value); 
                } 

            }
        } 
        #endregion 
        #region Methods
       
        /// <summary>
        /// A reference change may alter the resolved text, so both dependent property names are
        /// raised.
        /// </summary>
        void _strRef_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            notifyPropertyChanged("ActualValue");
            notifyPropertyChanged("Value");
    
        }

        void notifyPropertyChanged(string propertyName)
        {
           if(PropertyChanged != null)
           {
               PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
           }
        }
        #endregion
    }
}  
