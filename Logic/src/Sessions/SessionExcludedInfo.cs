/*
 * Serializable record of one excluded item: its index and tag, three related types, its parent's
 * index and an entity bookmark id.
 */
using System;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionExcludedInfo
    {
        public int Index { get; set; }
        public Type Type { get; set; }
        public Type ObjectType { get; set; }
        public Type ParentObjectType { get; set; }
        public string Tag { get; set; }
        public int EntityBookmarkId { get; set; }
        public int ParentIndex { get; set; }
    }
}
