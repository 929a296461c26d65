/*
 * Settings for a string search: length bounds, limits on case, letter-digit and per-space changes,
 * improbable-character limits, custom words, a minimum word count, where results go and whether
 * they must be unique.
 */
using System.Collections.Generic;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
    internal class StringSearchParameters : SearchParameters
    {
        public const string IMPROPABLE_CHARS = @"<>|\/][{}+-=-*&^%$#@_()':;";

        public StringSearchParameters()
        {
            // CustomWords starts as an empty set, so a new instance can take words at once.
            CustomWords = new HashSet<string>();
        }

        public TextOptions TextOptions { get; set; }

        public bool AllowSymbols { get; set; }

        public int MinLength { get; set; }

        public int MaxLength { get; set; }

        public int MaxUpperLowerChange { get; set; }

        public int MaxNumberLetterCharChange { get; set; }

        public int MaxCharsPerSpace { get; set; }

        public HashSet<string> CustomWords { get; set; }

        public bool ShowLowMatchResults { get; set; }

        public int MaxImpropableChars { get; set; }

        public string ImpropableCharsList { get; set; }

        public int MinWords { get; set; }

        public SearchOutputTarget ResultsOutputTarget { get; set; }

        public bool Unique { get; set; }
    }
}
