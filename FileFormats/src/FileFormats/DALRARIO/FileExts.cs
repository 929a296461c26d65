/*
 * Keeps, for each content type, the file extensions listed in a types.xml file that sits beside
 * the calling assembly, and answers whether an extension is supported for a type or can be
 * transferred at all. The static constructor reads the XML once and matches each entry's folder
 * name to a type through GlobalInfo.LookUp. If the file is missing or fails to load, the table
 * stays empty and every type reports no extensions. The transferable list does not use the XML: it
 * is built on first access from the FileExts of the GlobalInfo.Dict attributes marked as
 * transferable.
 */
namespace FileFormats.DALRARIO
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Reflection;

    #endregion

    public static class FileExts
    {
        #region Data Members

        /// <summary>
        /// Filled only by the static constructor; every extension stored here is lower-cased.
        /// </summary>
        private static readonly ValueDictionary<GlobalTypes.eType, IList<String>> ExtDict;
        private static IList<String> _TransferableExt;

        #endregion

        #region Properties

        public static IList<String> TransferableExt
        {
            get
            {
                if (_TransferableExt == null)
                {
                    // Collects the extensions of every transferable catalogue entry into one list
                    // and then drops exact duplicates; for example Contacts adds ".pbb" and ".pbk"
                    // and SMS adds ".sms", while BackupReport's extensions are left out.
                    var retVal = GlobalInfo.Dict.Values.Aggregate(new List<String>(), (lst, attr) =>
                    {
                        if (attr.IsTransferable)
                        {
                            lst.AddRange(attr.FileExts);
                        }
                        return lst;
                    });
                    _TransferableExt = retVal.Distinct().ToList();
                }

                return _TransferableExt;
            }
        }

        #endregion

        static FileExts()
        {
            var xmlDoc = new XmlDocument();
            ExtDict = new ValueDictionary<GlobalTypes.eType, IList<String>>();

            try
            {
                var path = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + @"\types.xml";
                if (!File.Exists(path))
                {
                    return;
                }
                xmlDoc.Load(path);
            }
            catch
            {
                return;
            }

            ExtDict = xmlDoc["Types"]
                .SelectNodes("Type")
                .Cast<XmlElement>()
                .Aggregate(new ValueDictionary<GlobalTypes.eType, IList<String>>(), (dict, element) =>
                {
                    var foundPair = GlobalInfo.LookUp.FirstOrDefault(pair => pair.Value.Equals(element["Folder"].InnerText, StringComparison.OrdinalIgnoreCase));
                    if (GlobalTypes.eType.Undefined != foundPair.Key)
                    {
                        if (!dict.ContainsKey(foundPair.Key))
                        {
                            dict.Add(foundPair.Key, new List<String>());
                        }
                        // Example: an element with Extension ".JPG" whose Folder text is "images"
                        // adds ".jpg" to the Images list; repeats in the XML stay as separate
                        // items.
                        dict[foundPair.Key].Add(element.Attributes["Extension"].Value.ToLower());
                    }
                    return dict;
                });
        }

        public static IList<String> GetSupportedExt(GlobalTypes.eType type)
        {
            if (ExtDict.ContainsKey(type))
            {
                return ExtDict[type];
            }
            // A type with no stored list gets a new empty list rather than null.
            return new List<String>();
        }

        public static bool IsExtSupported(GlobalTypes.eType type, String ext)
        {
            return ExtDict.Keys.Any(key => key == type && ExtDict[key].Any(ext2 => ext.Equals(ext2, StringComparison.OrdinalIgnoreCase)));
        }

        public static bool IsExtTransferable(String givenExt)
        {
            return TransferableExt.Any(ext => String.Equals(ext, givenExt, StringComparison.OrdinalIgnoreCase));
        }
    }
}
