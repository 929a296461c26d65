using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Logic.Sessions
{
    [Serializable]
    public class HexSessionObject
    {
        public long Offset { get; set; }
        public long Length { get; set; }

        public Color BgColor { get; set; }
        public Color TextColor { get; set; }
    }

    [Serializable]
    public class SessionBookmark : HexSessionObject
    {
        public string Description { get; set; }
        public string Notes { get; set; }
        public SessionMemory Memory { get; set; }
        public string TextValue { get; set; }

        public override string ToString()
        {
            return String.Format("{0}: {1}", Description ?? String.Empty, Notes ?? String.Empty);
        }
    }

    [Serializable]
    public class SessionSearchResult : HexSessionObject
    {
        public string Comment { get; set; }
        
        public string Value { get; set; }
        
        public Int32 HighLightLevel { get; set; }

        public Type ValueType { get; set; }
        
        /// <summary>
        /// Details of the location where this search-result obtained from  (file, search index etc)
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public SessionSearchResultSource Source;

        /// <summary>
        /// This is an additional part of the view that should be displayed right before the "real" value text box.
        /// </summary>
        [OptionalField(VersionAdded = 3)]
        public String AdditionalBefore;

        /// <summary>
        /// This is an additional part of the view that should be displayed right after the "real" value text box.
        /// </summary>
        [OptionalField(VersionAdded = 3)]
        public String AdditionalAfter;
    }

    [Serializable]
    public class SessionSearchResultSource
    {
        public SearchResultSourceTypeEnum Type { get; set; }
        public string FileSystem { get; set; }
        public string Path { get; set; }
        public int Index { get; set; }
    }

    [Serializable]
    public class SessionHexSearch
    {
        public SessionMemory Memory { get; set; }
        public List<KeyValuePair<SearchResultTypeEnum, List<SessionSearchResult>>> SearchResults { get; set; }
    }

    [Serializable]
    public class SessionEntityBookmark
    {
        public int Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public Guid EntityGuid { get; set; }
        public object Entity { get; set; }
        public string EntityTypeName { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public DateTimeOffset LastModifiedDate { get; set; }
        public Guid EntityParentGuid { get; set; }
    }

    [Serializable]
    public class SessionUtcZone
    {
        public string UtcTimeSpan { get; set; }
        public string ZoneId { get; set; }

        [Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultValue(true)]
        public bool EnableDaylights { get; set; }
    }
}
