using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;

namespace Logic.Plugins
{
    /// <summary>
    /// Learns the words of intact models' text. A model scores 1 when one of its words was learned.
    /// </summary>
    internal class WordDictTest : IGarbageTest
    {
        private const int MIN_WORD_LENGTH = 3;
        private readonly HashSet<string> _words = new HashSet<string>();

        /// <summary>
        /// Splits text at every character that is neither letter nor digit and keeps words of three
        /// characters or more, lower-cased: "Call me, Bob!" gives "call" and "bob".
        /// </summary>
        internal static IEnumerable<string> GetWords(Model model)
        {
            foreach (var text in model.GetFieldValuesOfType<string>(true))
            {
                if (string.IsNullOrEmpty(text))
                    continue;

                int start = -1;
                for (int i = 0; i <= text.Length; i++)
                {
                    bool inWord = i < text.Length && Char.IsLetterOrDigit(text[i]);
                    if (inWord && start < 0)
                    {
                        start = i;
                    }
                    else if (!inWord && start >= 0)
                    {
                        if (i - start >= MIN_WORD_LENGTH)
                            yield return text.Substring(start, i - start).ToLowerInvariant();
                        start = -1;
                    }
                }
            }
        }

        public void AddModel(Model model)
        {
            foreach (var word in GetWords(model))
            {
                _words.Add(word);
            }
        }

        public int TestModel(Model model)
        {
            return GetWords(model).Any(_words.Contains) ? 1 : 0;
        }
    }

    /// <summary>
    /// Learns every run of WINDOW characters of intact models' text. A model scores 0 to 4 by the
    /// share of its own runs that were learned, so this test alone never reaches the threshold.
    /// </summary>
    internal class SlidingWindowDictTest : IGarbageTest
    {
        private const int WINDOW = 4;
        private const int MAX_SCORE = 4;
        private readonly HashSet<string> _windows = new HashSet<string>();

        private static IEnumerable<string> GetWindows(Model model)
        {
            foreach (var text in model.GetFieldValuesOfType<string>(true))
            {
                if (string.IsNullOrEmpty(text))
                    continue;

                var lower = text.ToLowerInvariant();
                for (int i = 0; i + WINDOW <= lower.Length; i++)
                {
                    yield return lower.Substring(i, WINDOW);
                }
            }
        }

        public void AddModel(Model model)
        {
            foreach (var window in GetWindows(model))
            {
                _windows.Add(window);
            }
        }

        /// <summary>
        /// For example 6 of 8 runs known gives 3. Text shorter than a window gives 0.
        /// </summary>
        public int TestModel(Model model)
        {
            int total = 0;
            int known = 0;
            foreach (var window in GetWindows(model))
            {
                total++;
                if (_windows.Contains(window))
                    known++;
            }

            return total == 0 ? 0 : MAX_SCORE * known / total;
        }
    }

    /// <summary>
    /// Needs nothing learned: a model scores 1 when it holds inner models and each of them has a
    /// field with content. Carved garbage tends to hold empty or broken inner models.
    /// </summary>
    internal class SubModelTest : IGarbageTest
    {
        public void AddModel(Model model)
        {
        }

        public int TestModel(Model model)
        {
            var innerModels = model.GetInnerModels(false).ToList();
            if (innerModels.Count == 0)
                return 0;

            return innerModels.All(m => m != null && m.GetFields().Any(f => f.Value != null && f.Value.HasContent)) ? 1 : 0;
        }
    }
}
