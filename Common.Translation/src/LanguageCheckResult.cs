/*
 * Holds the candidate languages found for a text as a read-only list. The list is copied and
 * sorted by ascending confidence score when the result is built.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common.Translation
{
    public class LanguageCheckResult : ReadOnlyCollection<LanguageCheckResultItem>
    {
        public LanguageCheckResult(IList<LanguageCheckResultItem> items) : base(Sort(items))
        {
        }

        /// <summary>
        /// Null entries sort first and the rest order by score. For example, scores 80, null, 20
        /// become null, 20, 80, so the most confident candidate is last. A null list throws from
        /// ToList.
        /// </summary>
        private static IList<LanguageCheckResultItem> Sort(IList<LanguageCheckResultItem> list)
        {
            var res = list.ToList();
            res.Sort((x, y) =>
            {
                if (x == null)
                {
                    return y == null ? 0 : -1;
                }

                if (y == null)
                {
                    return 1;
                }

                return x.ConfidenceScore.CompareTo(y.ConfidenceScore);
            });
            return res;
        }
    }
}
