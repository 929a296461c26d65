/*
 * Renders BindableText as TextBlock inlines, giving every piece that matches HighlightedText a
 * background of HighlightBrush. Changes to BindableText, HighlightedText, HighlightBrush or
 * UseExactMatch, and EndInit, all lead to GenerateContent. GenerateContent clears and rebuilds the
 * inlines and sets the read-only ContainsHighlights flag. Between BeginInit and EndInit rebuilds
 * are skipped, so properties set while loading cost a single rebuild. Matching ignores case;
 * without UseExactMatch the highlight is split on spaces and any one word matches.
 */
namespace LorroTix.WpfComponents.Controls {
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    
    /// <summary>
    /// ContentProperty sends text written as element content in XAML to BindableText instead of the
    /// inherited inlines.
    /// </summary>
    [ContentProperty("BindableText"), Localizability(LocalizationCategory.Text)]
    public class HighlightedTextBlock : TextBlock {
        public static readonly DependencyProperty BindableTextProperty;
        public static readonly DependencyProperty HighlightedTextProperty;
        public static readonly DependencyProperty HighlightBrushProperty;
        public static readonly DependencyProperty UseExactMatchProperty;
        /// <summary>
        /// Only this key can write ContainsHighlights; the public ContainsHighlightsProperty is
        /// taken from it at the end of the static constructor.
        /// </summary>
        private static readonly DependencyPropertyKey ContainsHighlightsPropertyKey;
        public static readonly DependencyProperty ContainsHighlightsProperty;

        /// <summary>
        /// Inintilizes the <see cref="HighlightedTextBlock"/> class.
        /// </summary>
        static HighlightedTextBlock() {
            // BindableText (DependencyProperty)
            BindableTextProperty = DependencyProperty.Register(
                    "BindableText", typeof(string), typeof(HighlightedTextBlock),
                    new UIPropertyMetadata(OnBindableTextChanged));

            // HighlightedText (DependencyProperty)
            HighlightedTextProperty = DependencyProperty.Register(
                    "HighlightedText", typeof(string), typeof(HighlightedTextBlock),
                    new UIPropertyMetadata(string.Empty, OnHighlightedTextChanged, CoerceHighlightedText));

            // HighlightBrush (DependencyProperty)
            HighlightBrushProperty = DependencyProperty.Register(
                    "HighlightBrush", typeof(Brush), typeof(HighlightedTextBlock),
                    new UIPropertyMetadata(Brushes.Orange, OnHighlightBrushChanged));

            // UseExactMatch (DependencyProperty)
            UseExactMatchProperty = DependencyProperty.Register(
                    "UseExactMatch", typeof(bool), typeof(HighlightedTextBlock),
                    new UIPropertyMetadata(BooleanBoxes.FalseBox, OnUseExactMatchChanged));

            // ContainsHighlights (DependencyProperty)
            ContainsHighlightsPropertyKey = DependencyProperty.RegisterReadOnly(
                    "ContainsHighlights", typeof(bool), typeof(HighlightedTextBlock),
                    new UIPropertyMetadata(BooleanBoxes.FalseBox));
            
            // hide base.Text from the designer, since it won't be used
            TextProperty.OverrideMetadata(
                    typeof(HighlightedTextBlock), 
                    new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.NotDataBindable));
            
            // Expose
            ContainsHighlightsProperty = ContainsHighlightsPropertyKey.DependencyProperty;
        }

        #region BindableText
        public string BindableText {
            get { return (string)GetValue(BindableTextProperty); }
            set { SetValue(BindableTextProperty, value); }
        }

        private static void OnBindableTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = (HighlightedTextBlock)d;
            c.OnBindableTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        protected virtual void OnBindableTextChanged(string oldValue, string newValue) {
            GenerateContent();
        }
        #endregion

        #region HighlightedText
        public string HighlightedText {
            get { return (string)GetValue(HighlightedTextProperty); }
            set { SetValue(HighlightedTextProperty, value); }
        }

        private static void OnHighlightedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = (HighlightedTextBlock)d;
            c.OnHighlightedTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        protected virtual void OnHighlightedTextChanged(string oldValue, string newValue) {
            GenerateContent();
        }

        /// <summary>
        /// Turns null into an empty string so GenerateContent can read HighlightedText.Length
        /// without a null check.
        /// </summary>
        private static object CoerceHighlightedText(DependencyObject d, object value) {
            if (value == null) {
                return string.Empty;
            }
            return value;
        }
        #endregion

        #region IsInitialized
        /// <summary>
        /// Starts true so a control built in code rebuilds on each property change; BeginInit
        /// clears it until EndInit.
        /// </summary>
        private bool _isInitialized = true;
        
        public override void BeginInit() {
            base.BeginInit();
            _isInitialized = false;
        }

        public override void EndInit() {
            base.EndInit();
            _isInitialized = true;
            // Catches up, in one rebuild, on every property change skipped while the flag was
            // false.
            GenerateContent();
        }

        /// <summary>
        /// After the init check every path clears Inlines first and sets ContainsHighlights before
        /// leaving, so the content reflects only the current property values.
        /// </summary>
        protected virtual void GenerateContent() {
            if (!_isInitialized) {
                return;
            }

            var inlines = Inlines;
            inlines.Clear();
            var bindableText = BindableText;

            // Bind to the BindableText property, not the base.Text.
            if (String.IsNullOrEmpty(bindableText)) {
                ContainsHighlights = false;
                return;
            }

            // Since we can't be sure which route the tokens come thru, enforce an exact match if desired
            var highlight = HighlightedText;
            
            // Check for empty text.
            if (highlight.Length == 0) {
                // No highlight text, so the whole text becomes one plain run.
                inlines.Add(bindableText);
                ContainsHighlights = false;
                return;
            }

            // Loose mode turns the highlight into an alternation of words: "  foo  bar " trims and
            // splits to foo and bar, joins to "foo bar", Regex.Escape gives "foo\ bar", and
            // replacing the escaped space yields "foo|bar". Escaping first keeps characters such
            // as dots or brackets literal.
            if (!UseExactMatch) {
                // Cleanup up the search string
                var tokens = highlight.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A highlight of only spaces leaves no tokens; treating it as empty avoids an
                // empty group, which would match at every position.
                if (tokens.Length == 0) {
                    inlines.Add(bindableText);
                    ContainsHighlights = false;
                    return;
                }
                highlight = string.Join(" ", tokens);
                highlight = Regex.Escape(highlight);
                highlight = highlight.Replace("\\ ", "|");
            }
            else {
                // Exact mode escapes the whole string, spaces included, so only the full phrase
                // matches.
                highlight = Regex.Escape(highlight);
            }
            // The capture group makes Regex.Split keep each matched piece in its result instead of
            // dropping it.
            var regExString = "(" + highlight + ")";

            var regExOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
            // No match means no split is needed; the text is shown plainly.
            if (Regex.IsMatch(bindableText, regExString, regExOptions) == false) {
                inlines.Add(bindableText);
                ContainsHighlights = false;
                return;
            }
            // "Hello World" with highlight "wor" splits into "Hello ", "Wor" and "ld". With
            // "world" it gives "Hello ", "World" and a trailing empty string, which also becomes
            // an empty run.
            var parts = Regex.Split(bindableText, regExString, regExOptions);
            var brush = HighlightBrush;

            var paragraphs = new List<Inline>(parts.Length);
            foreach (var part in parts) {
                var run = new Run(part);
                // Split does not mark which parts were matches, so each part is tested again to
                // decide whether it gets the brush.
                if (Regex.IsMatch(part, regExString, regExOptions)) {
                    run.Background = brush;
                }
                paragraphs.Add(run);
            }

            inlines.AddRange(paragraphs);

            ContainsHighlights = true;
        }
        
        protected bool IsInitialized {
            get { return _isInitialized; }
        }
        #endregion
        
        #region HighlightBrush
        public Brush HighlightBrush {
            get { return (Brush)GetValue(HighlightBrushProperty); }
            set { SetValue(HighlightBrushProperty, value); }
        }

        /// <summary>
        /// The brush is copied onto runs when they are built, so a new brush needs a full rebuild.
        /// </summary>
        private static void OnHighlightBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = (HighlightedTextBlock)d;
            c.GenerateContent();
        }
        #endregion
        
        #region UseExactMatch
        public bool UseExactMatch {
            get { return BooleanBoxes.Unbox(GetValue(UseExactMatchProperty)); }
            set { SetValue(UseExactMatchProperty, BooleanBoxes.Box(value)); }
        }

        private static void OnUseExactMatchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = (HighlightedTextBlock)d;
            c.GenerateContent();
        }
        #endregion
        
        #region ContainsHighlights
        /// <summary>
        /// Written only through the protected setter; GenerateContent sets it true once the text
        /// contains at least one match.
        /// </summary>
        public bool ContainsHighlights {
            get { return BooleanBoxes.Unbox(GetValue(ContainsHighlightsProperty)); }
            protected set { SetValue(ContainsHighlightsPropertyKey, BooleanBoxes.Box(value)); }
        }
        #endregion

        // Hide Text from the designer, should use the BindableText.
        public new string Text {
            // Only a getter is declared, so Text cannot be assigned through this type; the shown
            // content comes from BindableText.
            get {
                return base.Text; 
            }
        }
    }
}
