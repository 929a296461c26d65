/*
 * Adds nothing to StackedDisplayInformation; the constructor passes the series straight to the
 * base.
 */
using System.Collections;
using System.Collections.Generic;

namespace Office.Chart.Internals
{
    class PercentStackedDisplayInformation : StackedDisplayInformation
    {
        public PercentStackedDisplayInformation(IEnumerable series)
            : base(series)
        {
        }
    }
}
