/*
 * Gives shared, lazily created access to the string resources embedded in this assembly under the
 * FunctionTable name. The ResourceManager getter builds the manager on first use and caches it in
 * a static field. Culture only stores a culture that callers set and read; nothing in this class
 * applies it.
 */
namespace Office.Spreadsheet.StandardAddIn {
    using System.Reflection;
    using System.Resources;
    using System.Globalization;
    using Office.Spreadsheet.Extensibility;
    using System.Diagnostics;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute(
        "System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class FunctionTable {


        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        internal FunctionTable() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                // The check and assignment are not locked, so concurrent first calls may each
                // build a manager; whichever is stored last is returned from then on.
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new System.Resources.ResourceManager(
                        "Office.Spreadsheet.StandardAddIn.FunctionTable",
                        typeof(FunctionTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
