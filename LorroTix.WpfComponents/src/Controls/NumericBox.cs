/*
 * Restricts a TextBox to one line holding a number in the current culture, with at most
 * DecimalPlaces digits after the separator. OnPreviewTextInput and OnPaste check typed and pasted
 * input before it lands: they build the resulting text and reject it unless IsTextLegal accepts
 * it. OnTextChanged repairs text that arrives another way by truncating extra decimals or falling
 * back to the old value or zero. The ValidateText event lets an owner veto candidates; both paths
 * consult it.
 */
namespace LorroTix.WpfComponents.Controls {
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    
    public class NumericBox : TextBox {
        public event EventHandler<ValidateTextEventArgs> ValidateText;
        /// <summary>
        /// The latest candidate accepted from typing or pasting; Backspace and Delete clear it.
        /// </summary>
        private string _lastValidText;

        /// <summary>
        /// The overrides force a single line: AcceptsReturn defaults to false and MaxLines is
        /// coerced to 1. AllowDrop is coerced to false, so no text arrives by drag and drop.
        /// </summary>
        static NumericBox() {
            // DecimalPlacesProperty (Dependency Property)
            DecimalPlacesProperty =
                    DependencyProperty.Register(
                            "DecimalPlaces",
                            typeof(int), 
                            typeof(NumericBox), 
                            new UIPropertyMetadata(0, OnDecmalPlacesChanged, CoerceDecimalPlaces));

            // AllowDrop bit not wanted
            AllowDropProperty.OverrideMetadata(typeof(NumericBox), new FrameworkPropertyMetadata(null, CoerceAllowDrop));
            
            // TextProperty (Dependency Property)
            TextProperty.OverrideMetadata(typeof(NumericBox), new FrameworkPropertyMetadata(OnTextChanged));

            // Coerce to accept return to false. always.
            TextBoxBase.AcceptsReturnProperty.OverrideMetadata(typeof(NumericBox), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));

            // Coerce Max Lines to 1.
            MaxLinesProperty.OverrideMetadata(typeof(NumericBox), new FrameworkPropertyMetadata(1, null, CoerceMaxLines));
        }
        
        /// <summary>
        /// Create a new NumericBox class.
        /// </summary>
        public NumericBox() {
            // Pasting raises no text input, so it is checked through the DataObject pasting event
            // instead.
            DataObject.AddPastingHandler(this, OnPaste);
        }

        /// <summary>
        /// Handles Text changed.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var numericBox = (NumericBox)d;
            // Works on a clone so the culture's shared format info stays untouched.
            // NumberDecimalDigits feeds GetNumberStyles, which allows a decimal point only when
            // DecimalPlaces is above zero.
            var nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            nfi.NumberDecimalDigits = numericBox.DecimalPlaces;
            nfi.NumberGroupSizes = new int[] { 0 };
            var ns = GetNumberStyles(nfi);

            // Empty text is kept when ValidateText handlers accept it; when vetoed it falls
            // through, fails every parse and is replaced by zero at the end.
            if (String.IsNullOrEmpty(numericBox.Text)
                    && numericBox.IsTextValidatedByEvent(numericBox.Text, nfi, ns)) {
                return;
            }

            // TextNeedsCoercion also returns false for a lone minus sign or separator the user is
            // still typing, so those are left in place.
            if (!numericBox.TextNeedsCoercion(numericBox.Text, nfi, ns, numericBox.DecimalPlaces)) {
                // Text ok.
                return;
            }
            
            decimal decimalValue;
            if (Decimal.TryParse(numericBox.Text, ns, nfi, out decimalValue)) {
                if (_counter > 15) {
                    Debugger.Break();
                }
                // Truncate decimal at needed digits after decimal point
                var shifter = (decimal)Math.Pow(10, nfi.NumberDecimalDigits);
                decimalValue = Math.Truncate(decimalValue*shifter)/shifter;
                _counter++;
                // Setting Text re-enters OnTextChanged; the shortened text normally needs no
                // coercion, which ends the recursion. SetCurrentValue leaves any binding on Text
                // in place.
                numericBox.SetCurrentValue(TextProperty,
                        Math.Round(decimalValue, nfi.NumberDecimalDigits, MidpointRounding.AwayFromZero).ToString());
                _counter--;
                return;
            }
            
            // Replace the text with a default value.
            if (string.IsNullOrEmpty(e.NewValue as string)) {
                numericBox.SetCurrentValue(TextProperty, 0.0.ToString(nfi));
            }
            else {
                numericBox.SetCurrentValue(TextProperty, e.OldValue as string);
            }
        }
        
        /// <summary>
        /// Decides whether text must be rewritten, not whether it is valid; text that fails every
        /// parse returns true so OnTextChanged replaces it.
        /// </summary>
        private bool TextNeedsCoercion(
                string text, NumberFormatInfo nfi, NumberStyles ns, int decimalPlaces) {
            // Minus or comma
            if (text == nfi.NegativeSign || text == nfi.NumberDecimalSeparator) {
                // Will handle these, but don't coerce immediately
                return false;
            }

            int integer;
            // Int32.TryParse accepts .0 -> 0 etc., those are checked as doubles.
            if (Int32.TryParse(text, ns, nfi, out integer)
                    && !text.StartsWith(nfi.NumberDecimalSeparator)) {
                // A nonzero integer with a leading zero, such as "007", needs coercion and is
                // rewritten as "7"; "0" and "000" are left alone.
                if (text.StartsWith("0")) {
                    // Int32.TryParse accepts 00001 -> 1.
                    return integer != 0;
                }
                return false;
            }
                            
            double doubleValue;
            if (Double.TryParse(text, ns, nfi, out doubleValue)) {
                // Counts the characters after the last separator: "12.345" with DecimalPlaces 2
                // gives 6 - 2 - 1 = 3, which is over the limit.
                if (text.Length - text.LastIndexOf(nfi.NumberDecimalSeparator) - nfi.NumberDecimalSeparator.Length > decimalPlaces) {
                    // Reduce number of decimal places.
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Negative pattern 0 allows parentheses, 1 a leading sign and any other value a trailing
        /// sign. No whitespace or thousands flags are set, so leading spaces or group separators
        /// fail to parse.
        /// </summary>
        private static NumberStyles GetNumberStyles(NumberFormatInfo nfi) {
            var ns = NumberStyles.None;
            if (nfi.NumberNegativePattern == 0) {
                ns |= NumberStyles.AllowParentheses;
            }
            else if (nfi.NumberNegativePattern < 2) {
                ns |= NumberStyles.AllowLeadingSign;
            }
            else {
                ns |= NumberStyles.AllowTrailingSign;
            }

            if (nfi.NumberDecimalDigits > 0) {
                ns |= NumberStyles.AllowDecimalPoint;
            }

            return ns;
        }
        
        /// <summary>
        /// Gets or sets DecimalPlaces Dependency Property.
        /// </summary>
        public int DecimalPlaces {
            get { return (int)GetValue(DecimalPlacesProperty); }
            
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Coerces DecimalPlaces to a value >= 0.
        /// </summary>
        private static object CoerceDecimalPlaces(DependencyObject d, object value) {
            // Negative values such as -3 become 0, and a value that is not an int also becomes 0.
            if (value is int) {
                var i = (int)value;
                return Math.Max(0, i);
            }

            return 0;
        }

        /// <summary>
        /// Handles [Data]DecimalPlaces changing.
        /// </summary>
        private static void OnDecmalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Trims the text to the new count without reparsing. Going to 2 places, "3.14159"
            // drops 3 characters to "3.14"; going to 0 places, "3.14" loses 2 digits plus the
            // separator to become "3". Text without the culture's separator is left as is.
            if (d is NumericBox && e.NewValue is int) {
                var c = (NumericBox)d;
                var oldText = c.Text;
                var decimalSeperator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

                if (!oldText.Contains(decimalSeperator)) {
                    return;
                }

                var newDecimalPlaces = (int)e.NewValue;
                var reduceAmount = oldText.Substring(oldText.IndexOf(decimalSeperator) + 1).Length - newDecimalPlaces;
                if (newDecimalPlaces == 0) {
                    // With no decimals allowed the separator itself must go as well.
                    reduceAmount += decimalSeperator.Length;
                }
                if (reduceAmount > 0) {
                    // Reduce old value with excess decimals.
                    c.SetCurrentValue(TextProperty, oldText.Substring(0, oldText.Length - reduceAmount));
                }
            }
        }
        
        /// <summary>
        /// Coerces MaxLines to a value of 1.
        /// </summary>
        private static object CoerceMaxLines(DependencyObject d, object value) {
            return 1;
        }

        /// <summary>
        /// Coerces AllowDrop to false.
        /// </summary>
        private static object CoerceAllowDrop(DependencyObject d, object value) {
            return false;
        }

        /// <summary>
        /// Called before the PreviewTextInput event occurs.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            var selectionLength = SelectionLength;
            var text = Text;
            
            // If the current text is shorter than the last accepted candidate and that candidate
            // ended with ".", the candidate is used as the base instead.
            if (_lastValidText != null && text.Length < _lastValidText.Length && _lastValidText.EndsWith(".")) {
                text = _lastValidText;
            }

            if (selectionLength > 0) {
                // Erase all selected when backspace OR delete is hit
                text = text.Remove(Math.Min(SelectionStart, text.Length), Math.Min(selectionLength, text.Length));
            }

            // The candidate is the text as it would read after the keystroke: the selection
            // removed, then the input inserted at the caret, clamped to the text length. For
            // example "12" with the caret at the end plus "3" gives "123". Marking the event
            // handled blocks the input.
            var newText = text.Insert(Math.Min(CaretIndex, text.Length), e.Text);
            e.Handled = !IsTextLegal(newText, DecimalPlaces);

            if (!e.Handled) {
                _lastValidText = newText;
            }
            
            base.OnPreviewTextInput(e);
        }
        
        /// <summary>
        /// Called before the PreviewKeyDown event occurs; deleting text makes the last accepted
        /// text out of date, so it is forgotten.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            // Back and Delete change the text without raising text input.
            if (e.Key == Key.Back || e.Key == Key.Delete) {
                _lastValidText = null;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Handles pasting events.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e) {
            // Only string data in a named format is checked; other or empty data goes through
            // because cancelPasting stays false.
            if (e != null && e.DataObject != null && !String.IsNullOrEmpty(e.FormatToApply)) {
                var pastedText = e.DataObject.GetData(e.FormatToApply) as string;
                var cancelPasting = false;

                if (!string.IsNullOrEmpty(pastedText)) {
                    // Builds the text as it would read after the paste, like typed input does, and
                    // cancels the whole paste if that text is illegal.
                    var newText = Text.Remove(SelectionStart, SelectionLength).Insert(CaretIndex, pastedText);
                    cancelPasting = !IsTextLegal(newText, DecimalPlaces);
                    if (!cancelPasting) {
                        _lastValidText = newText;
                    }
                }

                if (cancelPasting) {
                    e.Handled = true;
                    e.CancelCommand();
                }
            }
        }

        /// <summary>
        /// Empty text is legal so the box can be cleared. Otherwise the text must pass the
        /// ValidateText veto, parse as a double and need no coercion. With DecimalPlaces 2, typing
        /// a third decimal into "1.23" gives "1.234", which needs coercion and is refused.
        /// </summary>
        private bool IsTextLegal(string text, int decimalPlaces) {
            if (String.IsNullOrEmpty(text)) {
                return true;
            }

            var nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            nfi.NumberDecimalDigits = decimalPlaces;
            nfi.NumberGroupSizes = new int[] { 0 };
            var ns = GetNumberStyles(nfi);
            if (!IsTextValidatedByEvent(text, nfi, ns)) {
                return false;
            }

            double doubleValue;
            if (!Double.TryParse(text, ns, nfi, out doubleValue)) {
                return false;
            }
            if (TextNeedsCoercion(text, nfi, ns, decimalPlaces)) {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// With no subscribers all text is valid. With several, every handler sees the same args,
        /// so the last one to set IsValid decides.
        /// </summary>
        private bool IsTextValidatedByEvent(string text, NumberFormatInfo nfi, NumberStyles ns) {
            if (ValidateText != null) {
                var args = new ValidateTextEventArgs(text, nfi, ns);
                ValidateText(this, args);
                return args.IsValid;
            }
            return true;
        }
        
        private static int _counter;
        
        /// <summary>
        /// Identifies the DecimalPlaces Dependency Property.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty;
    }
}
