/*
 * Abstract base for chart values that carry an integer Index, route the explicit
 * IOfficeXmlSerializable ReadXml and WriteXml calls to internal abstract core methods, and let
 * subclasses raise PropertyChanged.
 */
using System.Xml.Serialization; 
using System.ComponentModel;
using Office.Core.Serialization;


namespace Office.Chart 
{ 
    abstract public class ValueBase : IOfficeXmlSerializable, INotifyPropertyChanged
    { 
    #region Properties
        int idx;
        /// <summary>
        /// Setting Index raises no change notification.
        /// </summary>
        public int Index { get { return idx; } set { idx = value; } } 
    #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    #region Implements IOfficeXmlSerializable 
        internal abstract void ReadXmlCore(ReadContext context);
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            ReadXmlCore(context);
        }
        internal abstract void WriteXmlCore(WriteContext context);
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            WriteXmlCore(context);
        }
        #endregion        
        #region Methods
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
           if(PropertyChanged != null)
           {
               PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
           }
        } 
    #endregion
    }
}  
