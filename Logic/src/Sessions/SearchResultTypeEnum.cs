/*
 * Serializable kinds of search result: data, regex or string.
 */
using System;

namespace Logic.Sessions
{
    [Serializable]
    public enum SearchResultTypeEnum
    {
        Data,
        Regex,
        String
    }
}
