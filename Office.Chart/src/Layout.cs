/*
 * Serializes a chart layout element holding an optional manual layout and an optional extension
 * list, reading and writing the two children in the same order under the element name kept in
 * xmlName.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
    public class Layout : IOfficeXmlSerializable
    {
        #region fields
        /// <summary>
        /// Shared by ReadXml and WriteXml so both use the same element name.
        /// </summary>
        internal const string xmlName = "layout";
        private ExtensionElement _extLst;
        private ManualLayout manualLayout;
        #endregion

        #region properties
        public ManualLayout ManualLayout
        {
            get { return manualLayout; }
            set { manualLayout = value; }
        }

        public ExtensionElement Extension
        {
            get { return _extLst; }
            set { _extLst = value; }
        }
        #endregion properties

        #region serialization
        void IOfficeXmlSerializable.ReadXml(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext cLayout = context.Read(xmlName))
            {
                // Children are read in the order they are written: manualLayout, then extLst.
                ManualLayout = cLayout.ReadOptionalElement<ManualLayout>("manualLayout");
                Extension = cLayout.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        void IOfficeXmlSerializable.WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext cLayout = context.Write(xmlName))
            {
                cLayout.WriteOptionalElement(ManualLayout);
                cLayout.WriteOptionalElement(Extension);
            }
        }
        #endregion
    }
}
