using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.DataDisplay.Hex.Search.String.Providers
{
    /// <summary>
    /// Finds readable text in raw data: runs of text characters in some encoding that the string
    /// search parameters accept. The length, word count, wanted words and letters/numbers choice
    /// always apply. The rules that only make text unlikely - case changes, letter/digit changes,
    /// long words and improbable characters - drop a run unless low-match results are wanted.
    /// With Unique set, a text found once is not reported again until the next Init.
    /// </summary>
    internal abstract class StringsSearchBase : ISearchProvider
    {
        private readonly HashSet<string> _found = new HashSet<string>();
        private HashSet<char> _improbableChars = new HashSet<char>();

        protected StringsSearchBase(StringSearchParameters parameters)
        {
            Parameters = parameters;
        }

        protected StringSearchParameters Parameters { get; private set; }

        /// <summary>
        /// The most bytes one character takes.
        /// </summary>
        protected abstract int MaxBytesPerChar { get; }

        public int RequiredWindowLength
        {
            get { return (Math.Max(Parameters.MaxLength, Parameters.MinLength) + 1) * MaxBytesPerChar; }
        }

        public void Init()
        {
            _found.Clear();
            _improbableChars = new HashSet<char>(Parameters.ImpropableCharsList ?? string.Empty);
        }

        public void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            int end = Math.Min(buffer.Length, length + addtionalLength);
            foreach (var run in FindRuns(buffer, overlapLength, length, end))
            {
                if (!Accept(run.Text))
                    continue;

                if (Parameters.Unique && !_found.Add(run.Text))
                    continue;

                searchResults.Add(new SearchResult(run.Offset, run.Length, run.Text));
            }
        }

        /// <summary>
        /// The maximal runs of text characters that start in [start, searchEnd) and end before
        /// end, with their byte offset and byte length.
        /// </summary>
        protected abstract IEnumerable<TextRun> FindRuns(byte[] buffer, int start, int searchEnd, int end);

        /// <summary>
        /// Whether a decoded character can be part of a text run.
        /// </summary>
        protected bool IsTextChar(char c)
        {
            if (c == ' ')
                return true;

            bool letters = (Parameters.TextOptions & TextOptions.Letters) != 0;
            bool numbers = (Parameters.TextOptions & TextOptions.Numbers) != 0;
            if (char.IsLetter(c))
                return letters;
            if (char.IsDigit(c))
                return numbers;

            return Parameters.AllowSymbols && (char.IsPunctuation(c) || char.IsSymbol(c));
        }

        internal bool Accept(string text)
        {
            var trimmed = text.Trim();
            if (trimmed.Length < Parameters.MinLength)
                return false;
            if (Parameters.MaxLength > 0 && trimmed.Length > Parameters.MaxLength)
                return false;

            // A run must hold at least one letter or digit; symbols and spaces alone are no text.
            if (!trimmed.Any(char.IsLetterOrDigit))
                return false;

            var words = trimmed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < Parameters.MinWords)
                return false;

            if (Parameters.CustomWords != null && Parameters.CustomWords.Count > 0
                && !Parameters.CustomWords.Any(w => trimmed.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                return false;

            return Parameters.ShowLowMatchResults || IsLikely(trimmed, words);
        }

        private bool IsLikely(string text, string[] words)
        {
            if (words.Max(w => w.Length) > Parameters.MaxCharsPerSpace)
                return false;

            if (text.Count(c => _improbableChars.Contains(c)) > Parameters.MaxImpropableChars)
                return false;

            int caseChanges = 0;
            int letterDigitChanges = 0;
            for (int i = 1; i < text.Length; i++)
            {
                char previous = text[i - 1];
                char current = text[i];
                if (char.IsLetter(previous) && char.IsLetter(current) && char.IsUpper(previous) != char.IsUpper(current))
                    caseChanges++;
                if ((char.IsLetter(previous) && char.IsDigit(current)) || (char.IsDigit(previous) && char.IsLetter(current)))
                    letterDigitChanges++;
            }

            return caseChanges <= Parameters.MaxUpperLowerChange && letterDigitChanges <= Parameters.MaxNumberLetterCharChange;
        }

        /// <summary>
        /// One run of decoded text.
        /// </summary>
        protected class TextRun
        {
            public TextRun(int offset, int length, string text)
            {
                Offset = offset;
                Length = length;
                Text = text;
            }

            public int Offset { get; private set; }

            public int Length { get; private set; }

            public string Text { get; private set; }
        }
    }
}
