/*
 * Defines the media tag names as string constants and turns a tag into display text through the
 * resource service, in both a plural and a singular form. All finds the tags by reflection, so a
 * new const string here appears in All with no other change. A tag with no case in the switch
 * methods falls through and is returned as its own raw name.
 */
using System.Collections.Generic;
using System.Reflection;
using Common.Resources;

namespace Data.Tags
{
    public static class MediaTags
    {
        /// <summary>
        /// taggers tags
        /// </summary>
        public const string Image = "Image";
        public const string Video = "Video";
        public const string Audio = "Audio";
        public const string Text = "Text";
        public const string Database = "Database";
        public const string Configuration = "Configuration";
        public const string Application = "Application";
        public const string EntityBookmark = "EntityBookmark";
        public const string Document = "Document";
        public const string Uncategorized = "Uncategorized";

        /// <summary>
        /// Gives the plural display name: Video looks up GlobalVideos, and a tag with no case, such
        /// as "Archive", is returned unchanged. Audio and Text use the same key in both methods.
        /// </summary>
        public static string GetLocalizedName(string tag)
        {
            switch (tag)
            {
                case Video:
                    return ResourceService.GetString("GlobalVideos");
                case Audio:
                    return ResourceService.GetString("GlobalAudio");
                case Text:
                    return ResourceService.GetString("GlobalText");
                case Image:
                    return ResourceService.GetString("GlobalImages");
                case Database:
                    return ResourceService.GetString("GlobalDatabases");
                case Configuration:
                    return ResourceService.GetString("GlobalConfigurations");
                case Application:
                    return ResourceService.GetString("GlobalApplications");
                case EntityBookmark:
                    return ResourceService.GetString("GlobalEntityBookmark");
                case Document:
                    return ResourceService.GetString("GlobalDocuments");
                case Uncategorized:
                    return ResourceService.GetString("DataModelsUncategorized");
                default:
                    return tag;
            }
        }

        /// <summary>
        /// The singular counterpart of GetLocalizedName; most keys differ, and Uncategorized maps
        /// to GlobalOther rather than DataModelsUncategorized.
        /// </summary>
        public static string GetLocalizedSingleName(string tag)
        {
            switch (tag)
            {
                case Video:
                    return ResourceService.GetString("GlobalVideo");
                case Audio:
                    return ResourceService.GetString("GlobalAudio");
                case Text:
                    return ResourceService.GetString("GlobalText");
                case Image:
                    return ResourceService.GetString("GlobalImage");
                case Database:
                    return ResourceService.GetString("GlobalDatabase");
                case Configuration:
                    return ResourceService.GetString("GlobalConfiguration");
                case Application:
                    return ResourceService.GetString("GlobalApplication");
                case EntityBookmark:
                    return ResourceService.GetString("GlobalEntityBookmark");
                case Document:
                    return ResourceService.GetString("GlobalDocument");
                case Uncategorized:
                    return ResourceService.GetString("GlobalOther");
                default:
                    return tag;
            }
        }

        public static IEnumerable<string> All
        {
            // The iterator reruns reflection on every enumeration; nothing is cached.
            get
            {
                // Only public static fields are requested, and reflection does not guarantee they
                // come back in declaration order.
                FieldInfo[] fields = typeof(MediaTags).GetFields(BindingFlags.Public | BindingFlags.Static);
                foreach (FieldInfo fieldInfo in fields)
                {
                    // IsLiteral together with not IsInitOnly selects const fields, so a static
                    // readonly string would be skipped; as declared, this yields all ten tags.
                    if (fieldInfo.IsLiteral && !fieldInfo.IsInitOnly && fieldInfo.FieldType == typeof(string))
                    {
                        // Const fields are static, so they are read with a null target.
                        string value = (string)fieldInfo.GetValue(null);
                        yield return value;
                    }
                }
            }
        }
    }
}
