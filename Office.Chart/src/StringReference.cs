/*
 * Abstract base for a chart data source whose points are strings obtained through a formula.
 * Instances are created by the reference factory kept with the read context and then fill
 * themselves from XML. Writing emits a "strRef" element holding the formula, subclass-specific
 * data and an optional extension.
 */
using System;  
using System.Xml.Serialization;  
using Office.Core.Serialization;   
using System.Collections.Generic;   
using System.Collections;   
 
namespace Office.Chart  
{  
    public abstract class StringReference : DataSource, INotifyValueChanged  
    {   
    #region Methods  
        internal static StringReference ReadStringReference(ReadContext context)  
        { 
            // The concrete type comes from the factory registered for this read, not from this
            // class.
            IReferenceFactory referencefactory = ReadContextData.GetReferenceFactory(context); 
            StringReference strReference = referencefactory.CreateStringReference();  
            strReference.ReadXmlCore(context);  
            return strReference;  
        } 
        
        protected override void WriteXmlCore(WriteContext context)  
        {   
            using (WriteContext ct = context.Write("strRef"))   
            {    
                // Children inside "strRef" are written in this order: formula, then data, then
                // extension.
                ct.WriteElementString("f", Formula);   
                WriteData(ct);     
                ct.WriteOptionalElement(Extension);    
            }  
        }

        #region INotifyValueChanged
        public event EventHandler ValueChanged;

        /// <summary>
        /// Subclasses call this after their strings change; ValueChanged fires before the "Values"
        /// and "StringValues" notifications.
        /// </summary>
        protected internal void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new EventArgs());
            }
            NotifyPropertyChanged("Values");
            NotifyPropertyChanged("StringValues");
        }
        #endregion
    #endregion 
    #region Implements Abstract  
        public abstract string Formula { get; }   

        public abstract IEnumerable<StringValue> StringValues{get;} 
        
        /// <summary>
        /// Lazily re-enumerates StringValues on each pass and exposes the items as objects.
        /// </summary>
        public override IEnumerable<object> Values  
        {   
            get  
            {    
                foreach (StringValue value in StringValues)    
                {     
                    yield return value;    
                }
            } 
        }       
        protected abstract void WriteData(WriteContext context); 
    #endregion  
    }
} 
