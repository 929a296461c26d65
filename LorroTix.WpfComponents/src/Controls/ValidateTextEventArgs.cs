/*
 * Carries a candidate text from NumericBox to ValidateText handlers along with the cloned format
 * info and number styles used to parse it; IsValid starts true, and a handler sets it false to
 * reject.
 */
namespace LorroTix.WpfComponents.Controls {
    using System;
    using System.Globalization;
    using System.Windows;
    
    public class ValidateTextEventArgs : EventArgs {
        internal ValidateTextEventArgs(
                string text, NumberFormatInfo numberFormatInfo, NumberStyles ns) {
            Text = text;
            NumberFormatInfo = numberFormatInfo;
            NumberStyles = ns;
            IsValid = true;
        }

        public string Text { get; private set; }
        
        public bool IsValid { get; set; }

        public NumberFormatInfo NumberFormatInfo { get; private set; }

        public NumberStyles NumberStyles { get; private set; }
    }
}
