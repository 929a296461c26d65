/*
 * Maps function names between their global form and a localized form read from the FunctionTable
 * resources of this assembly. Initialize must run first to fill both dictionaries. Names without a
 * resource entry, and unknown names, pass through unchanged.
 */
namespace Office.Spreadsheet.StandardAddIn {
  using System.Collections.Generic;
  using System.Resources;
  using System.Text;

  using Office.Spreadsheet.Extensibility;

  public class Localizer : IFunctionLocalizer {

    private readonly ResourceManager _resourceManager = new ResourceManager("Office.Spreadsheet.StandardAddIn.FunctionTable", typeof(Localizer).Assembly);
    private readonly Dictionary<string, string> _globalToLocal = new Dictionary<string, string>();
    private readonly Dictionary<string, string> _localToGlobal = new Dictionary<string, string>();

    string IFunctionLocalizer.GetLocalName(string name) {
      string localName;
      if (_globalToLocal.TryGetValue(name, out localName))
        return localName;
      return name;
    }

    string IFunctionLocalizer.GetGlobalName(string name) {
      string globalName;
      if (_localToGlobal.TryGetValue(name, out globalName))
        return globalName;
      return name;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated global name or when two global names
    /// share one localized string, so calling Initialize twice with the same names throws.
    /// </summary>
    public void Initialize(IEnumerable<string> globalNames) {
      foreach (var name in globalNames) {
        var localName = _resourceManager.GetString(name);
        if (localName == null)
          continue;
        _globalToLocal.Add(name, localName);
        _localToGlobal.Add(localName, name);
      }
    }
  }
}
