/*
 * Reads an XML descriptor once, in the constructor, and exposes the device vendor and model plus
 * one UfdxExtraction per Extraction element. Each extraction keeps its transfer type and relative
 * path as raw strings, and two of the transfer types map to a ManualEvidenceType.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Utils.LongPaths;

namespace Data.Store
{
    public class UfdxFile
    {
        public UfdxFile(string fileName)
        {
            FileName = fileName;

            XDocument doc;
            using (var fs = LongFile.OpenRead(fileName))
                doc = XDocument.Load(fs);

            // Element names are built in the root's namespace, so the lookups match whatever
            // namespace the document declares; a namespaced file would otherwise match nothing.
            var xns = doc.Root.Name.Namespace;
            // Only the first DeviceInfo element is read; when none exists, Vendor and Model stay
            // null.
            var deviceInfo = doc.Descendants(xns + "DeviceInfo").FirstOrDefault();
            if (deviceInfo != null)
            {
                Vendor = deviceInfo.Attribute("Vendor").Value;
                Model = deviceInfo.Attribute("Model").Value;
            }
            Extractions = doc.Descendants(xns + "Extraction")
                .Select(x => new UfdxExtraction(x)).ToArray();
        }

        public string FileName { get; private set; }

        public string Vendor { get; private set; }
        public string Model { get; private set; }

        public UfdxExtraction[] Extractions { get; private set; }
    }

    public class UfdxExtraction
    {
        public UfdxExtraction(XElement element)
        {
            var transferType = element.Attribute("TransferType").Value;
            var path = element.Attribute("Path").Value;

            TransferType = transferType;
            RelativePath = path;
        }

        public string TransferType { get; private set; }
        public string RelativePath { get; private set; }

        public ManualEvidenceType? EvidenceType
        {
            get
            {
                // Comparisons are exact and case-sensitive; any other transfer type gives null,
                // which makes IsEvidence false.
                if (TransferType == "PhoneEvidence")
                    return ManualEvidenceType.Phone;
                if (TransferType == "CameraEvidence")
                    return ManualEvidenceType.Camera;

                return null;
            }
        }

        public bool IsEvidence { get { return EvidenceType.HasValue; } }
    }
}
