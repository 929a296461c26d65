/*
 * Pairs one translation text, which may be null, with an integer confidence score, and orders
 * items by that score.
 */
using System;

namespace Common.Translation
{
    public class TranslationResultItem : IComparable<TranslationResultItem>
    {
        public TranslationResultItem(string translation, int confidenceScore)
        {
            Translation = translation;
            ConfidenceScore = confidenceScore;
        }

        public string Translation
        {
            get;
            private set;
        }

        public int ConfidenceScore
        {
            get;
            private set;
        }

	    /// <summary>
	    /// A null other returns -1, so this item ranks before it; otherwise items compare by score
	    /// alone.
	    /// </summary>
	    int IComparable<TranslationResultItem>.CompareTo(TranslationResultItem other)
	    {
		    if (other == null)
		    {
			    return -1;
		    }

		    return ConfidenceScore.CompareTo(other.ConfidenceScore);
	    }
    }
}
