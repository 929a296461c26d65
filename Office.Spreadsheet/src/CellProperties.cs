/*
 * Defines string constants that name cell properties. Every constant's value is spelled exactly
 * like its own name, so the constant and the text it holds can serve as the same key.
 */
using System;

namespace Office.Spreadsheet {
    /// <summary>
    /// The class has no instance members and only holds these keys. The fields are const, so each
    /// value is copied into the code that uses it at compile time. Changing a value therefore
    /// changes the key at every use, and any text stored or compared elsewhere under the old
    /// spelling stops matching.
    /// </summary>
    class CellProperties {
        public const String ColorScale = "ColorScale";
        public const String DataBar = "DataBar";
        public const String RowSpan = "RowSpan";
        public const String ColumnSpan = "ColumnSpan";
        public const String Hyperlink = "Hyperlink";
        public const String Width = "Width";
        /// <summary>
        /// Several names come in a plain and an Actual form, such as Width and ActualWidth or
        /// Foreground and ActualForeground. They are distinct keys, and a lookup under one never
        /// matches the other.
        /// </summary>
        public const String ActualWidth = "ActualWidth";
        public const String Height = "Height";
        public const String ActualHeight = "ActualHeight";
        public const String ActualBorders = "ActualBorders";
        public const String Borders = "Borders";
        public const String IsVisible = "IsVisible";
        public const String DifferentialStyleRecord = "DifferentialStyleRecord";
        public const String ActualFontWeight = "ActualFontWeight";
        public const String ActualFontStyle = "ActualFontStyle";
        public const String ActualFontUnderline = "ActualFontUnderline";
        public const String Indentation = "Indentation";
        public const String CanOverflow = "CanOverflow";
        public const String FormattedValue = "FormattedValue";
        public const String FormulaFormattedValue = "FormulaFormattedValue";
        public const String Value = "Value";
        public const String FontUnderline = "FontUnderline";
        public const String FontFamily = "FontFamily";
        public const String ActualFontSize = "ActualFontSize";
        public const String FontSize = "FontSize";
        public const String Foreground = "Foreground";
        public const String ActualForeground = "ActualForeground";
        public const String Format = "Format";
        public const String VerticalAlignment = "VerticalAlignment";
        public const String HorizontalAlignment = "HorizontalAlignment";
        public const String TextAlignment = "TextAlignment";
        public const String TextWrapping = "TextWrapping";
        public const String FontWeight = "FontWeight";
        public const String FontStyle = "FontStyle";
        public const String Background = "Background";
        public const String ActualBackground = "ActualBackground";
        public const String IsSelected = "IsSelected";
        public const String Formula = "Formula";
        public const String LocalizedFormula = "LocalizedFormula";
        public const String FormulaArray = "FormulaArray";
        public const String Row = "Row";
        public const String Column = "Column";
        public const String Index = "Index";
        public const String IsLocked = "IsLocked";
        public const String Comment = "Comment";
        public const String Offset = "Offset";

    }
}
