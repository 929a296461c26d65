using System;
using System.Collections.Generic;
using Services.Db;
using Services.UILocalization;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch list main watch list item - db oriented
    /// </summary>
    public class WatchListItem : IDbItem
    {
        /// <summary>
        /// Row key. WatchListGuid below is the list identity used for lookups and for linking
        /// entries.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Main watch list item identifier. 
        /// </summary>
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Watch list identifier. 
        /// </summary>
        public Guid WatchListGuid { get; set; }

        /// <summary>
        /// Stored as UniqueName; the descriptor display cuts it to 30 characters.
        /// </summary>
        public string Name { get; set; }

        public string CreationDate { get; set; }

        public string ModifiedDate { get; set; }

        public string SelectedViewTags { get; set; }

        public string IsLoadedAutomatic { get; set; }

        public string SelectedToRun { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Not stored in this table; the service fills it from the entries context. Save expects it
        /// to be non-null.
        /// </summary>
        public List<WatchListItemEntry> Entries { get; set; }
    }
}
