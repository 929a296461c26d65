/*
 * Maps function names between their global and localized spellings, using strings from the
 * FunctionTable resource. Initialize looks up each global name and records every name that has a
 * resource string, in both directions. The two lookup methods return the input unchanged when no
 * mapping exists, including before Initialize runs.
 */
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Resources;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    public class Localizer : IFunctionLocalizer
    {
        readonly ResourceManager _resourceManager = new ResourceManager("Office.Spreadsheet.AnalysisToolpak.FunctionTable", typeof(Localizer).Assembly);
        readonly Dictionary<string, string> globalToLocal = new Dictionary<string, string>();
        readonly Dictionary<string, string> localToGlobal = new Dictionary<string, string>();

         #region IFunctionLocalizer Members

        string IFunctionLocalizer.GetLocalName(string name)
        {
            string localName;
            if (globalToLocal.TryGetValue(name, out localName))
                return localName;
            return name;
        }
        string IFunctionLocalizer.GetGlobalName(string name)
        {
            string globalName;
            if (localToGlobal.TryGetValue(name, out globalName))
                return globalName;
            return name;
        }
        public void Initialize(IEnumerable<string> globalNames)
        {
            foreach (string name in globalNames)
            {
                string localName = _resourceManager.GetString(name);
                if (localName != null)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so calling
                    // Initialize twice with the same names, or two global names sharing one
                    // localized string, stops initialization partway.
                    globalToLocal.Add(name, localName);
                    localToGlobal.Add(localName, name);
                }
            }
        }
        #endregion
    }
}
