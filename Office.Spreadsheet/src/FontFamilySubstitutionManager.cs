using System.Windows;
using System.Windows.Media;

namespace Office.Spreadsheet
{
    /// <summary>Handles known font family aliases. Since Excel files can contain
    /// known aliases to a core set of font families, we need to apply substitutions
    /// ourselves when finding those in files on non-Windows platforms where there is
    /// no font that can actually be matched to that family.
    /// </summary>
    internal static class FontFamilySubstitutionManager
    {
        private static string getSubstitution(string familyName)
        {
            switch (familyName)
            {
                case "Helvetica":
                    return "Arial";
                case "Times":
                    return "Times New Roman";
                case "Courier":
                    return "Courier New";
            }

            return null;
        }

        public static FontFamily GetSubstitution(FontFamily fontFamily)
        {
            return fontFamily;
        }
    }
}
