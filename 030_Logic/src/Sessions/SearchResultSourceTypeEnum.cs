using System;

namespace Logic.Sessions
{
    [Serializable]
    public enum SearchResultSourceTypeEnum
    {
        /// <summary>
        /// Node is the only member, so it is also the default value.
        /// </summary>
        Node
    }
}
