/*
 * Holds the settings of one published web object and maps them to and from a webPublishObject XML
 * element through the Office.Core serialization contexts. Both ReadXml and WriteXml are explicit
 * interface members, so callers reach them only through IOfficeXmlSerializable.
 */
using System.Text;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class WebPublishObject : IOfficeXmlSerializable
    {
        /// <summary>
        /// Element name shared by ReadXml and WriteXml, so reading and writing address the same
        /// element.
        /// </summary>
        internal const string xmlName = "webPublishObject";
        private int _id;
        private string _divId;
        private string _sourceObject;
        private string _destinationFile;
        private string _title;
        private bool _autoRepublish;


        #region IOfficeSerializable Members

        /// <summary>
        /// Opens the child element and disposes its context when the block ends. divId and
        /// destinationFile use the non-optional getters, while sourceObject, title and
        /// autoRepublish use the optional ones, and autoRepublish defaults to false.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(Office.Core.Serialization.ReadContext context)
        {
            using (ReadContext wboContext = context.Read(WebPublishObject.xmlName))
            {
                // The attribute goes through the unsigned-integer accessor but is held as an int.
                Id = wboContext.GetUIntegerAsInteger("id");
                DivId = wboContext.GetString("divId");
                SourceObject = wboContext.GetOptionalString("sourceObject");
                DestinationFile = wboContext.GetString("destinationFile");
                Title = wboContext.GetOptionalString("title");
                AutoRepublish = wboContext.GetOptionalBoolean("autoRepublish", false);
            }
        }
        /// <summary>
        /// Mirrors ReadXml attribute for attribute and passes the same false default for
        /// autoRepublish.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using (WriteContext wboContext = context.Write(WebPublishObject.xmlName))
            {
                wboContext.SetUIntegerAsInteger("id", Id);
                wboContext.SetString("divId", DivId);
                wboContext.SetOptionalString("sourceObject", SourceObject);
                wboContext.SetString("destinationFile", DestinationFile);
                wboContext.SetOptionalString("title", Title);
                wboContext.SetOptionalBoolean("autoRepublish", AutoRepublish, false);
            }
        }

        #endregion

        /// <summary>
        /// The setter does no range check; whatever int it holds is written back through the
        /// unsigned-integer setter.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string DivId
        {
            get { return _divId; }
            set { _divId = value; }
        }
        public string SourceObject
        {
            get { return _sourceObject; }
            set { _sourceObject = value;
            }
        }
        public string DestinationFile
        {
            get { return _destinationFile; }
            set { _destinationFile = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public bool AutoRepublish
        {
            get { return _autoRepublish; }
            set { _autoRepublish = value; }
        }
    }
}
