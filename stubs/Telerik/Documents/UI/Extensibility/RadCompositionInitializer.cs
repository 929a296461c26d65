// Stand-in for Telerik's RadCompositionInitializer, written for this project from the calls its
// parts make.
using System;

namespace Telerik.Windows.Documents.UI.Extensibility
{
    /// <summary>
    /// Plain stand-in for the composition of the rich text box's extensions: this stand-in's
    /// format providers and controls take no imports, so there is nothing to fill in a part.
    /// </summary>
    public static class RadCompositionInitializer
    {
        public static void SatisfyImports(object attributedPart)
        {
            if (attributedPart == null)
                throw new ArgumentNullException("attributedPart");
        }
    }
}
