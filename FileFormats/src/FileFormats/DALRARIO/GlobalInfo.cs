/*
 * Holds the fixed catalogue of content types: for each type, its legacy names, the folders it
 * depends on inside and outside its own, whether it can be transferred, and its known file
 * extensions. The catalogue and the two name maps derived from it are built lazily on first read
 * and then reused. LookUp turns a type into its enum name and ReverseLookUp does the opposite;
 * FileExts relies on LookUp to match folder names from types.xml. Two predicates split the
 * catalogued types into media and data kinds.
 */
namespace FileFormats.DALRARIO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class GlobalInfo
    {
        #region Data Members
        /// <summary>
        /// Built on the first read of Dict and kept afterwards; LookUp and ReverseLookUp are both
        /// derived from it.
        /// </summary>
        private static ValueDictionary<GlobalTypes.eType, Attributes> _Dict = null;
        /// <summary>
        /// Maps an enum value to its name, for example CallsLog to "CallsLog".
        /// </summary>
        private static Dictionary<GlobalTypes.eType, String> _LookUp = null;
        /// <summary>
        /// Maps a name back to its enum value; keys are compared case-sensitively, because this
        /// dictionary is created with the default string comparer.
        /// </summary>
        private static Dictionary<String, GlobalTypes.eType> _ReverseLookUp = null;
        #endregion

        #region Properties
        /// <summary>
        /// Read by FileExts to build the transferable extension list, and by LookUp and
        /// ReverseLookUp to get their keys.
        /// </summary>
        public static ValueDictionary<GlobalTypes.eType, Attributes> Dict
        {
            get
            {
                // The table is built only while the field is still null; after that, every call
                // returns the same instance.
                if (_Dict == null)
                {
                    // Twelve types are catalogued. Undefined, AllContent and All have no entry, so
                    // maps built from this table never contain them. BackupReport is the only
                    // entry marked not transferable, so its .png, .htm, .html and .xml extensions
                    // stay out of FileExts.TransferableExt. It lists the four media types' enum
                    // names and "Attachments" as external dependencies, and its older names under
                    // Legacy. MMS and Email also depend on "Attachments". Images alone has
                    // internal dependencies, "Thumbs" and "Thumbnails". The four media entries set
                    // no FileExts in this initializer.
                    _Dict = new ValueDictionary<GlobalTypes.eType, Attributes>
                               {                                   
                                   {
                                       GlobalTypes.eType.BackupReport, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String> {"BackupReport","BackupReportDetails","_backup_report_details"},
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String> { GlobalTypes.eType.Images.ToString(), GlobalTypes.eType.Videos.ToString(), GlobalTypes.eType.Audio.ToString(), GlobalTypes.eType.Ringtones.ToString(), "Attachments"},
                                           IsTransferable=false,
                                           FileExts = new List<String> {".png", ".htm",".html",".xml"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Contacts, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                           FileExts = new List<String> {".pbb",".pbk"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.SMS, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                           FileExts = new List<String> {".sms"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.MMS, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>{"Attachments"},
                                           IsTransferable=true,
                                           FileExts = new List<String> {".mms"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Email, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>{"Attachments"},
                                           IsTransferable=true,
                                           FileExts = new List<String> {".email"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Calendar, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                           FileExts = new List<String> {".cal"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Notes, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                           FileExts = new List<String> {".nt"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.CallsLog, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                           FileExts = new List<String> {".clog"}
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Images, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>{"Thumbs","Thumbnails"},
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Audio, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Videos, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                       }
                                   },
                                   {
                                       GlobalTypes.eType.Ringtones, 
                                       new Attributes 
                                       {
                                           Legacy = new List<String>(),
                                           InternalDependency = new List<String>(),
                                           ExternalDependency = new List<String>(),
                                           IsTransferable=true,
                                       }
                                   },
                               };
                }
                return _Dict;
            }
        }

        public static Dictionary<GlobalTypes.eType, String> LookUp
        {
            get
            {
                if (_LookUp == null)
                {
                    // Built from Dict on first read, with one pair for each catalogue entry.
                    _LookUp = Dict.Aggregate(new Dictionary<GlobalTypes.eType, String>(), (dict, pair) =>
                        {
                            // The value is the enum's own name as given by ToString, so Email
                            // gives "Email"; FileExts compares these names case-insensitively with
                            // the Folder text in types.xml.
                            dict.Add(pair.Key, pair.Key.ToString());
                            return dict;
                        });
                }
                return _LookUp;
            }
        }

        public static Dictionary<String, GlobalTypes.eType> ReverseLookUp
        {
            get
            {
                if (_ReverseLookUp == null)
                {
                    // The inverse of LookUp, built the same way; a lookup such as "sms" finds
                    // nothing because the key for SMS is "SMS".
                    _ReverseLookUp = Dict.Aggregate(new Dictionary<string, GlobalTypes.eType>(), (dict, pair) =>
                    {
                        dict.Add(pair.Key.ToString(), pair.Key);
                        return dict;
                    });
                }
                return _ReverseLookUp;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// True for Audio, Videos, Ringtones and Images, the four catalogue entries that set no
        /// file extensions in Dict.
        /// </summary>
        public static bool IsMediaType(GlobalTypes.eType type)
        {
            return GlobalTypes.eType.Audio == type || GlobalTypes.eType.Videos == type ||
                            GlobalTypes.eType.Ringtones == type || GlobalTypes.eType.Images == type;
        }

        /// <summary>
        /// True for the other eight catalogue entries, BackupReport included. Together with
        /// IsMediaType this covers every key in Dict, while Undefined, AllContent and All fall into
        /// neither group.
        /// </summary>
        public static bool IsDataType(GlobalTypes.eType type)
        {
            return GlobalTypes.eType.Contacts == type || GlobalTypes.eType.SMS == type ||
                            GlobalTypes.eType.CallsLog == type || GlobalTypes.eType.Calendar == type ||
                            GlobalTypes.eType.Notes == type || GlobalTypes.eType.BackupReport == type ||
                            GlobalTypes.eType.MMS == type || GlobalTypes.eType.Email == type;
        }
        #endregion
    }
}
