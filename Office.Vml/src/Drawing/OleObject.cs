/*
 * Reads and writes an Office-namespace OLEObject element. Its attributes and child elements are
 * kept as loose values, and the embedded object's bytes are held in memory. On read, the bytes
 * come from the package part that the r:id relationship points to. On write, a new part and
 * relationship are created, and the id of that new relationship is written as r:id, so the old id
 * is not carried over. Both methods handle attributes and children in the same order, so a write
 * reproduces the layout that was read.
 */
using System;
using System.IO.Packaging;
using Office.Core;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    class OleObject : IOfficeXmlSerializable
    {
        OleType? _Type;
        string ProgID;
        OleUpdateMode? UpdateMode;
        string ObjectID;
        OleDrawAspect? DrawAspect;
        string ShapeID;
        byte[] _data;
        string _fieldCodes;
        OleLinkType? _linkType;

        public void ReadXml(ReadContext context)
        {
            using (ReadContext rc = context.Read(VmlConstants.OfficeNamespace + "OLEObject"))
            {
                _Type = rc.GetOptionalEnum<OleType>("Type");
                ProgID = rc.GetOptionalString("ProgID");
                ShapeID = rc.GetOptionalString("ShapeID");
                DrawAspect = rc.GetOptionalEnum<OleDrawAspect>("DrawAspect");
                ObjectID = rc.GetOptionalString("ObjectID");

                // The relationship is resolved only when r:id is present, and its part read only
                // when it is inside the package; without it there is no data and none is written.
                string p = rc.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (p != null)
                {
                    var rel = rc.Part.GetRelationship(p);
                    if (rel.TargetMode == TargetMode.Internal)
                    {
                        // The relationship target is relative to its source part, so it is
                        // resolved to an absolute part URI before the part is looked up.
                        var part = rc.Part.Package.GetPart(PackUriHelper.ResolvePartUri(rel.SourceUri, rel.TargetUri));
                        using (var stream = part.GetStream())
                        {
                            // The buffer is sized from the stream length and ReadFully fills it,
                            // so the whole embedded part is held in memory.
                            _data = new byte[stream.Length];
                            StreamUtilities.ReadFully(stream, _data);
                        }
                    }
                }

                UpdateMode = rc.GetOptionalEnum<OleUpdateMode>("UpdateMode");
                _linkType = rc.ReadOptionalElementEnumAttribute<OleLinkType>("LinkType");
                // LockedField is not stored; it is only passed to WarnIf, both here and when
                // writing.
                rc.WarnIf("LockedField");
                _fieldCodes = rc.ReadOptionalElementString("FieldCodes");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext wc = context.Write(VmlConstants.OfficeNamespace + "OLEObject"))
            {
                wc.SetOptionalEnum<OleType>("Type", _Type);
                wc.SetOptionalString("ProgID", ProgID);
                wc.SetOptionalString("ShapeID", ShapeID);
                wc.SetOptionalEnum<OleDrawAspect>("DrawAspect", DrawAspect);
                wc.SetOptionalString("ObjectID", ObjectID);

                // Data exists only if it was loaded from a package; when none was read, no part,
                // relationship or r:id attribute is written.
                if (_data != null)
                {
                    // GetAvailableUri fills in the {0} placeholder of this name pattern to produce
                    // the new part's URI.
                    var uri = context.GetAvailableUri(@"_data{0}.bin");
                    var part = context.Part.Package.CreatePart(uri, @"data/.bin");
                    // The relationship is created on the part being written, and its generated Id
                    // is what the r:id attribute records.
                    var rel = context.Part.CreateRelationship(uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject");
                    wc.SetString(OfficeConstants.RelationshipNamespace + "id", rel.Id);
                    using (var stream = part.GetStream())
                    {
                        stream.Write(_data, 0, _data.Length);
                    }
                }

                wc.SetOptionalEnum<OleUpdateMode>("UpdateMode", UpdateMode);
                wc.WriteOptionalElementEnumAttribute<OleLinkType>("LinkType", _linkType);
                wc.WarnIf("LockedField");
                wc.WriteOptionalElementString("FieldCodes", _fieldCodes);
            }
        }
    }
}
