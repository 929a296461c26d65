using System;
using System.Collections.Generic;
using System.IO;

namespace Zalvetor.Common.Services.Common.Ufd
{
    /// <summary>
    /// A .ufd file: INI-like text of [Section] lines, each followed by its Key=Value lines. The
    /// extraction's description is read from the General section, under keys named as the
    /// properties below; the dumps are listed in the Dumps section (name=file) and described in
    /// sections named after them. Blank lines and lines starting with ';' or '#' are skipped.
    /// </summary>
    public class UfdFile
    {
        public const string GENERAL_SECTION = "General";

        /// <summary>
        /// Reads the whole file. A line that is neither a [Section] nor a Key=Value line, or a key
        /// before the first section, throws CorruptedUfdException.
        /// </summary>
        public UfdFile(string path)
        {
            Path = path;
            Sections = new Dictionary<string, List<UfdProperty>>(StringComparer.OrdinalIgnoreCase);

            List<UfdProperty> section = null;
            foreach (var rawLine in File.ReadAllLines(path))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!Sections.TryGetValue(name, out section))
                    {
                        section = new List<UfdProperty>();
                        Sections.Add(name, section);
                    }
                    continue;
                }

                var separator = line.IndexOf('=');
                if (separator <= 0 || section == null)
                {
                    throw new CorruptedUfdException();
                }

                section.Add(new UfdProperty
                    {
                        Name = line.Substring(0, separator).Trim(),
                        Value = line.Substring(separator + 1).Trim()
                    });
            }
        }

        public string Path { get; private set; }

        /// <summary>
        /// Section name (any case) to its properties in file order.
        /// </summary>
        public Dictionary<string, List<UfdProperty>> Sections { get; private set; }

        public string FullName { get { return GetGeneral("FullName"); } }

        public string Device { get { return GetGeneral("Device"); } }

        public string ExtractionType { get { return GetGeneral("ExtractionType"); } }

        public string ExtractionMethod { get { return GetGeneral("ExtractionMethod"); } }

        public string UfdVer { get { return GetGeneral("UfdVer"); } }

        public string ExtractionStartTime { get { return GetGeneral("ExtractionStartTime"); } }

        public string ExtractionEndTime { get { return GetGeneral("ExtractionEndTime"); } }

        public string ExtractionUnitIdentifier { get { return GetGeneral("ExtractionUnitIdentifier"); } }

        public string ExtractionUnitVersion { get { return GetGeneral("ExtractionUnitVersion"); } }

        public string ExtractionConnectionType { get { return GetGeneral("ExtractionConnectionType"); } }

        public string SelectedManufacturer { get { return GetGeneral("SelectedManufacturer"); } }

        public string SelectedDevice { get { return GetGeneral("SelectedDevice"); } }

        public string ExtractionId { get { return GetGeneral("ExtractionId"); } }

        public string SerialNumber { get { return GetGeneral("SerialNumber"); } }

        public string BackupPassword { get { return GetGeneral("BackupPassword"); } }

        /// <summary>
        /// True only for a value that reads as true ("True", "true").
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                bool value;
                return bool.TryParse(GetGeneral("IsEncrypted"), out value) && value;
            }
        }

        /// <summary>
        /// The first value of the key in the General section; null when either is missing.
        /// </summary>
        private string GetGeneral(string key)
        {
            List<UfdProperty> general;
            if (!Sections.TryGetValue(GENERAL_SECTION, out general))
            {
                return null;
            }

            foreach (var property in general)
            {
                if (string.Equals(property.Name, key, StringComparison.OrdinalIgnoreCase))
                {
                    return property.Value;
                }
            }
            return null;
        }
    }
}
