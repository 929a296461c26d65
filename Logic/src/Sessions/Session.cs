using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Services.Configuration;
using System.Security.Cryptography;
using Services.Translation;
using Data.EntityKey;

namespace Logic.Sessions
{
    /// <summary>
    /// Class represents session
    /// </summary>
    [Serializable]
    public class Session
    {
        /// <summary>
        /// Fills only bookmarks and hex searches. Every other property is left null, including
        /// SessionCurrentSettings.
        /// </summary>
        public Session(IEnumerable<SessionBookmark> bookMarks, IEnumerable<SessionHexSearch> searchs)
            : this(bookMarks, searchs, null, null, null, null, null, null, null, null, null, null, null, null, null, null)
        {
        }

        /// <summary>
        /// A null argument leaves its property null rather than an empty list, so readers must
        /// check for null. Each non-null sequence is copied into a new list, so later changes to
        /// the caller's collection are not seen here.
        /// </summary>
        public Session(IEnumerable<SessionBookmark> bookmarks, IEnumerable<SessionHexSearch> searches, IEnumerable<SessionReportInfo> reports, IEnumerable<SessionExcludedInfo> excludedIndexes, IEnumerable<NewSessionExcludedInfo> excludedKeys, IEnumerable<SessionSortingsInfo> sortings, IEnumerable<SessionEntityBookmark> entityBookmarks, IEnumerable<NewSessionExcludedInfo> favoritesKeys, IEnumerable<SessionViewContent> viewContents, SessionProjectHash projectHash, IEnumerable<SessionWatchList> watchLists, SessionUtcZone utcZone,IEnumerable<SessionCaseInformationField> caseInformationFields, IEnumerable<SessionPositionAddress> positionAddress, IEnumerable<NewSessionTranslationInfo> translations, SessionCurrentSettings currentSettings)
        {
            if (bookmarks != null)
                Bookmarks = bookmarks.ToList();

            if (searches != null)
                Searches = searches.ToList();

            if (reports != null)
                Reports = reports.ToList();

            if (excludedIndexes != null)
                ExcludedIndexes = excludedIndexes.ToList();

            if (excludedKeys != null)
                ExcludedKeys = excludedKeys.ToList();

            if (favoritesKeys != null)
                FavoritesKeys = favoritesKeys.ToList();

            if (sortings != null)
                Sortings = sortings.ToList();

            if (entityBookmarks != null)
                EntityBookmarks = entityBookmarks.ToList();

            if (viewContents != null)
                ViewContents = viewContents.ToList();

            // Single objects are stored by reference, not copied.
            if (projectHash != null)
                ProjectHash = projectHash;

            if (watchLists != null)
                WatchLists = watchLists.ToList();

            if (utcZone != null)
                UtcZoneSetting = utcZone;

            if(caseInformationFields != null)
                CaseInformationFields = caseInformationFields.ToList();

            if (positionAddress != null)
                PositionAddress = positionAddress.ToList();

            // The translations argument fills TranslationKeys.
            if (translations != null)
                TranslationKeys = translations.ToList();

            // Assigned without a null check. A null argument gives the same null result as the
            // checks above.
            SessionCurrentSettings = currentSettings;
        }

        /// <summary>
        /// Gets bookmarks.
        /// </summary>
        public List<SessionBookmark> Bookmarks { get; private set; }

        /// <summary>
        /// Gets searches.
        /// </summary>
        public List<SessionHexSearch> Searches { get; private set; }

        /// <summary>
        /// Gets reports.
        /// </summary>
        public List<SessionReportInfo> Reports { get; private set; }

        /// <summary>
        /// Gets exclusions.
        /// </summary>
        public List<SessionExcludedInfo> ExcludedIndexes { get; private set; }

        /// <summary>
        /// Gets exclusions.
        /// </summary>
        public List<NewSessionExcludedInfo> ExcludedKeys { get; private set; }

        /// <summary>
        /// Gets favorites.
        /// </summary>
        public List<SessionExcludedInfo> FavoritesIndexes { get; private set; }

        /// <summary>
        /// Gets favorites.
        /// </summary>
        public List<NewSessionExcludedInfo> FavoritesKeys { get; private set; }

        /// <summary>
        /// Gets sortings.
        /// </summary>
        public List<SessionSortingsInfo> Sortings { get; private set; }

        /// <summary>
        /// Gets entity bookmarks.
        /// </summary>
        public List<SessionEntityBookmark> EntityBookmarks { get; private set; }

        /// <summary>
        /// Gets view contents.
        /// </summary>
        public List<SessionViewContent> ViewContents { get; private set; }

        /// <summary>
        /// Gets project hash.
        /// </summary>
        public SessionProjectHash ProjectHash { get; private set; }

        /// <summary>
        /// Gets watch lists.
        /// </summary>
        public List<SessionWatchList> WatchLists { get; private set; }

        /// <summary>
        /// Gets case information fields.
        /// </summary>
        public List<SessionCaseInformationField> CaseInformationFields { get; private set; }

        /// <summary>
        /// Gets positional Address field.
        /// </summary>
        public List<SessionPositionAddress> PositionAddress { get; private set; }

        /// <summary>
        /// Gets utc zone setting.
        /// </summary>
        public SessionUtcZone UtcZoneSetting { get; private set; }

        /// <summary>
        /// Gets translation.
        /// </summary>
        public List<SessionTranslationInfo> Translations { get; private set; }
        
        /// <summary>
        /// Gets translation keys model.
        /// </summary>
        public List<NewSessionTranslationInfo> TranslationKeys { get; private set; }

        /// <summary>
        /// Gets current settings.
        /// </summary>
        public SessionCurrentSettings SessionCurrentSettings { get; private set; }

    }

    /// <summary>
    /// Stored with the session, so every member type, including EntityKey, must be serializable.
    /// Renaming a property changes its stored backing field name, so saved sessions may no longer
    /// load.
    /// </summary>
    [Serializable]
    public class NewSessionExcludedInfo
    {
        /// <summary>
        /// ParentEntityKey and EntityBookmarkId are not set here. They stay null and 0 until
        /// assigned.
        /// </summary>
        public NewSessionExcludedInfo(EntityKey entityKey)
        {
            EntityKey = entityKey;
        }

        /// <summary>
        /// In case of file - contains a file guid
        /// In case of non-file models - contains primary key
        /// </summary>
        public EntityKey EntityKey { get; set; }

        public EntityKey ParentEntityKey { get; set; }

        public int EntityBookmarkId { get; set; }
    }

    [Serializable]
    public class NewSessionTranslationInfo
    {

        /// <summary>
        /// In case of file - contains a file guid
        /// In case of non-file models - contains primary key
        /// </summary>
        public EntityKey ModelKey { get; set; }

        /// <summary>
        /// KeyValuePair is serializable, so these pairs can be stored with the session as long as
        /// TranslationData is serializable too.
        /// </summary>
        public KeyValuePair<string, TranslationData>[] Translations { get; set; }

    }

    [Serializable]
    public class SessionCaseInformationField
    {
        public string Name { get; set; } 

        public bool Required { get; set; }

        public bool IsList { get; set; }

        public string DefaultValue { get; set; }

        public string Options { get; set; }

        public AdditionalFieldType FieldType { get; set; }

        public bool IsSystem { get; set; }
        
    }
}
