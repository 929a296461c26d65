/*
 * Maps a VML imagedata element to and from the object model. Reading first takes the shared image
 * attributes, then the plain and Office attributes, then up to four references to package content:
 * an inline part by Office relid, a primary and an alternate image by relationship ids, and an
 * href relationship. Writing emits the same attributes and then makes those references anew in the
 * part being written, so relationship ids in the output come from the writing context rather than
 * from the input.
 */
using Office.Core;
using Office.Core.Serialization;
using Office.Vml.Serialization;
using Office.Vml.Drawing;

namespace Office.Vml 
{
    public class ImageData : ShapeElement 
    {
        internal const string xmlName = "imagedata";
        string _movie;
        string _id;
        /// <summary>
        /// Inline part fetched through the Office relid attribute; on write it is stored again and
        /// given a new relationship id.
        /// </summary>
        CachedPart _data;
        string _href;
        string _detectmouseclick;
        string _oleid;
        string _title;
        string _althref;
        string _recolortarget;
        string _embosscolor;
        string _chromakey;
        VmlImage _img;
        /// <summary>
        /// Image referenced by the relationship-namespace pict attribute, kept apart from the
        /// primary image in _img.
        /// </summary>
        VmlImage _AlternateImageData;
        /// <summary>
        /// Relationship looked up from the href id on read; its target, target mode and type are
        /// what WriteXmlCore reproduces.
        /// </summary>
        System.IO.Packaging.PackageRelationship _hrefRelationship;

        internal override void ReadXmlCore(ReadContext context) 
        {
            using (ReadContext element = context.Read(xmlName)) 
            {
                // The shared image attributes come first and are read from this same element
                // context.
                this.ImageAttributes.ReadXml(element);
                Id = element.GetOptionalString("id");
                ChromaKey = element.GetOptionalString("chromakey");
                EmbossColor = element.GetOptionalString("embosscolor");
                ReColorTarget = element.GetOptionalString("recolortarget");
                AltHRef = element.GetOptionalString(VmlConstants.OfficeNamespace + "althref");
                Title = element.GetOptionalString(VmlConstants.OfficeNamespace + "title" );
                OleId = element.GetOptionalString(VmlConstants.OfficeNamespace + "oleid");
                DetectMouseClick = element.GetOptionalString(VmlConstants.OfficeNamespace + "detectmouseclick");
                movie = element.GetOptionalString(VmlConstants.OfficeNamespace + "movie");
                // The relid value itself is not stored; only the part it points to is kept in
                // Data.
                string relid = element.GetOptionalString(VmlConstants.OfficeNamespace + "relid");
                if (relid != null)
                    Data = element.GetInlinePart(relid);
                string imageId = element.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (imageId != null)
                {
                    _img = VmlImage.Load(element, imageId);
                }
                string fallback = element.GetOptionalString(OfficeConstants.RelationshipNamespace + "pict");
                if (fallback != null) 
                {
                    _AlternateImageData = VmlImage.Load(element, fallback);
                }
                // HRef is a relationship id; its relationship is kept so that WriteXmlCore makes it
                // again in the part written.
                HRef = element.GetOptionalString(OfficeConstants.RelationshipNamespace + "href");
                if (HRef != null)
                    _hrefRelationship = element.Part.GetRelationship(HRef);
            }
        }

        internal override void WriteXmlCore(WriteContext context) 
        {
            using (WriteContext element = context.Write(xmlName)) 
            {
                this.ImageAttributes.WriteXml(element);
                element.SetOptionalString("id", Id);
                element.SetOptionalString("chromakey", ChromaKey);
                element.SetOptionalString("embosscolor", EmbossColor);
                element.SetOptionalString("recolortarget", ReColorTarget);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "althref", AltHRef);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "title", Title );
                element.SetOptionalString(VmlConstants.OfficeNamespace + "oleid", OleId);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "detectmouseclick", DetectMouseClick);
                element.SetOptionalString(VmlConstants.OfficeNamespace + "movie", movie);
                // The href attribute is written from the stored relationship, not from HRef: a new
                // relationship with the same target, mode and type is created in the output part
                // and its id is written. Setting HRef alone, without a read, writes no href.
                if (_hrefRelationship != null)
                    element.SetString(OfficeConstants.RelationshipNamespace + "href", element.Part.CreateRelationship(
                        _hrefRelationship.TargetUri, _hrefRelationship.TargetMode, _hrefRelationship.RelationshipType).Id);
                if (Data != null) 
                {
                    // The inline part is written first so that the relid attribute can carry the
                    // id returned for it.
                    string relationshipId = element.WriteInlinePart(Data);
                    element.SetOptionalString(VmlConstants.OfficeNamespace + "relid", relationshipId);
                }
                if (_img != null)
                {
                    // The primary image is written under the name image; the alternate one gets
                    // alternateImage and pict, pict being the attribute it was read from.
                    _img.Write(element, "image");
                }
                if (_AlternateImageData != null) 
                {
                    _AlternateImageData.Write(element, "alternateImage", "pict");
                }
                
            }
        }

        public string movie
        {
            get { return _movie; }
            set { _movie = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public CachedPart Data
        {
            get { return _data; }
            set { _data = value; }
        }


        public string HRef
        {
            get { return _href; }
            set { _href = value; }
        }


        public string DetectMouseClick
        {
            get { return _detectmouseclick; }
            set { _detectmouseclick = value; }
        }

        public string OleId
        {
            get { return _oleid; }
            set { _oleid = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string AltHRef
        {
            get { return _althref; }
            set { _althref = value; }
        }

        public string ReColorTarget
        {
            get { return _recolortarget; }
            set { _recolortarget = value; }
        }

        public string EmbossColor
        {
            get { return _embosscolor; }
            set { _embosscolor = value; }
        }

        public string ChromaKey
        {
            get { return _chromakey; }
            set { _chromakey = value; }
        }


        /// <summary>
        /// Exposed read-only; the instance is created with the object, so ImageAttributes.ReadXml
        /// and WriteXml never meet null.
        /// </summary>
        internal ImageAttributes ImageAttributes { get { return _ImageAttributes; } }
        readonly ImageAttributes _ImageAttributes = new ImageAttributes();
    }
}
