/*
 * Writes a list of breaks as one element whose name the caller gives. The element carries the
 * total count and the number of manual breaks, followed by the breaks themselves.
 */
namespace Office.Spreadsheet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Office.Core.Serialization;

    internal static class PageBreaks
    {
        internal static void WriteBreaks(List<Break> breaks, WriteContext c, string name)
        {
            // A null or empty list writes no element at all.
            if (breaks != null && breaks.Count > 0)
            {
                using (var context = c.Write(name))
                {
                    context.SetInteger("count", breaks.Count);
                    context.SetInteger("manualBreakCount",
                                       breaks.Count(cc => cc.Manual));
                    context.WriteElements(breaks);
                }
            }
        }
    }
}
