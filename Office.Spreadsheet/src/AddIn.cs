/*
 * Discovers spreadsheet functions in an assembly by reflection and stores them under upper-cased
 * names. The constructor takes the localizer from the assembly's attribute, registers each public
 * static method of every type marked AddInFunctionsAttribute, then passes the collected names to
 * the localizer. Lookups use the name as given, or first translate a localized name to its global
 * one.
 */
using System.Collections.Generic;
using System.Reflection;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Functions;

namespace Office.Spreadsheet {
  public class AddIn {
    private readonly Dictionary<string, Function> _addInFunctions = new Dictionary<string, Function>();
    internal readonly IFunctionLocalizer Localizer;

    public AddIn(Assembly assembly) {
      // If several localizer attributes are returned, the last one wins; with none, Localizer
      // stays null and names are never translated.
      foreach (AddInLocalizerAttribute addInLocalizerAttribute in assembly.GetCustomAttributes(typeof(AddInLocalizerAttribute), false)) {
        Localizer = addInLocalizerAttribute.Localizer;
      }

      foreach (var type in assembly.GetTypes()) {
        if (type.GetCustomAttributes(typeof(AddInFunctionsAttribute), false).Length > 0) {
          foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public)) {
            // Add throws on a duplicate key, so two methods whose names upper-case alike, such as
            // Sum and SUM, make construction fail.
            _addInFunctions.Add(GetFunctionName(method), new AddInFunction(method, Localizer));
          }
        }
      }

      if (Localizer != null) {
        Localizer.Initialize(_addInFunctions.Keys);
      }
    }

    private static string GetFunctionName(MethodInfo methodInfo) {
      foreach (AddInFunctionAttribute attribute in methodInfo.GetCustomAttributes(typeof(AddInFunctionAttribute), false)) {
        if (attribute.Name != null) {
          return attribute.Name.ToUpper();
        }
      }
      return methodInfo.Name.ToUpper();
    }

    internal bool TryGetFunction(string name, out Function result) {
      return _addInFunctions.TryGetValue(name, out result);
    }

    public IEnumerable<AddInFunction> GetFunctions() {
      foreach (Function f in _addInFunctions.Values) {
        yield return (AddInFunction)f;
      }
    }

    internal Function GetFunction(string upperName, bool localized) {
      if (localized && Localizer != null) {
        upperName = Localizer.GetGlobalName(upperName);
      }

      return GetFunction(upperName);
    }

    private Function GetFunction(string upperName) {
      Function function;
      if (_addInFunctions.TryGetValue(upperName, out function)) {
        return function;
      }

      return null;
    }
  }
}
