using System;
using Services.Db;
using Services.UILocalization;

namespace Services.WatchLists
{
    /// <summary>
    /// Watch list main watch list entry item - db oriented
    /// </summary>
    public class WatchListItemEntry : IDbItem
    {
        /// <summary>
        /// Row key of this entry, kept apart from the owning list's WatchListGuid.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Watch list entry identifier. 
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
        /// Identifier of the watch list the entry belongs to. 
        /// </summary>
        public Guid WatchListGuid { get; set; }

        /// <summary>
        /// Entries with an empty value are left out on load.
        /// </summary>
        public string EntryValue { get; set; }

        /// <summary>
        /// Options and colour are kept as text, matching the TEXT columns.
        /// </summary>
        public string MatchCase { get; set; }

        public string FindWholeWordOnly { get; set; }

        public string ColorString { get; set; }
    }
}
