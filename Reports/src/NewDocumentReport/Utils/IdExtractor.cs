/*
 * Lazily collects the non-empty Ids of report elements and of every element nested inside them, as
 * the returned sequence is read.
 */
using System.Collections.Generic;
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Utils
{
    static class IdExtractor
    {
        public static IEnumerable<string> Extract(IElement element)
        {
            return Extract(new []{element});
        }

        public static IEnumerable<string> Extract(IEnumerable<IElement> elements)
        {
            // Depth-first with an explicit stack: the last root and the last child of each element
            // come out first, so Ids are yielded in reverse sibling order.
            var stack = new Stack<IElement>(elements);

            while (stack.Count > 0)
            {
                var element = stack.Pop();

                if (!string.IsNullOrEmpty(element.Id))
                {
                    yield return element.Id;
                }

                var enumerable = element as IEnumerable<IElement>;
                if (enumerable != null)
                {
                    foreach (var subElement in enumerable)
                    {
                        stack.Push(subElement);
                    }
                }
            }
        }
    }
}
