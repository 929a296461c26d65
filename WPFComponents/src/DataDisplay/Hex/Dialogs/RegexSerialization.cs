/*
 * Defines serializable containers for a library of regular expressions, each entry pairing a
 * pattern with its description.
 */
using System;
using System.Collections.Generic;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    public class RegexSerialization
    {
        [Serializable]
        public class RegexLibrary
        {
            public RegexLibrary()
            {
                // Starts with an empty list so a new library has a non-null list to add to.
                Entries = new List<RegexEntry>();
            }

            public List<RegexEntry> Entries { get; set; }
        }

        [Serializable]
        public class RegexEntry
        {
            public string Description;
            public string Regex;
        }
    }
}
