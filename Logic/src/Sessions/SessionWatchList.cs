using System;

namespace Logic.Sessions
{
    /// <summary>
    /// A watch list is stored only by its Guid Id.
    /// </summary>
    [Serializable]
    public class SessionWatchList
    {
        /// <summary>Gets or sets the id.</summary>
        /// <value>The id.</value>
        public Guid Id { get; set; }
    }
}
