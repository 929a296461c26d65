/*
 * A localizer for which local and global names are the same: both lookups return their input
 * unchanged, and Initialize does nothing.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Functions {
    internal sealed class CanonicalLocalizer : IFunctionLocalizer {
        public string GetLocalName(string name) {
            return name;
        }

        public string GetGlobalName(string name) {
            return name;
        }


        public void Initialize(IEnumerable<string> globalNames) {
        }
    }
}
