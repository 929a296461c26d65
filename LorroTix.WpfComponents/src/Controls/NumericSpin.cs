/*
 * Builds a spin control on RangeBase whose template must supply a NumericBox named
 * PART_NumericBox. This control handles the box's ValidateText event so that only text parsing to
 * a number between Minimum and Maximum is accepted. Six routed commands are created once and bound
 * class-wide in the static constructor. They step Value by SmallChange or LargeChange or move it
 * to a bound, each with a default key. Defaults widen the range to the full double span, with
 * steps of 1 and 10.
 */
namespace LorroTix.WpfComponents.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Declares the required template part so style authors and tools know the name and type
    /// OnApplyTemplate looks up.
    /// </summary>
    [TemplatePart(Name = NumericBoxName, Type = typeof(NumericBox))]
    public class NumericSpin : RangeBase {
        /// <summary>
        /// Identifies the DecimalPlaces dependency property.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty;
        /// <summary>
        /// Identifies the ShowArrows dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowArrowsProperty;

        private const string NumericBoxName = "PART_NumericBox";
        private static RoutedCommand _decreaseLargeCommand;
        private static RoutedCommand _decreaseSmallCommand;
        private static RoutedCommand _increaseLargeCommand;
        private static RoutedCommand _increaseSmallCommand;
        private static RoutedCommand _maximizeValueCommand;
        private static RoutedCommand _minimizeValueCommand;
        /// <summary>
        /// The box from the current template, kept so its handler can be detached when the template
        /// is replaced.
        /// </summary>
        private NumericBox _numericBox;
        
        /// <summary>
        /// Inintilizes the <see cref="NumericSpin"/> class.
        /// </summary>
        static NumericSpin() {
            // DecimalPlaces is coerced to zero or more and has no change handler; this type only
            // stores it, and likewise ShowArrows, which defaults to true.
            DecimalPlacesProperty =
                    DependencyProperty.Register(
                            "DecimalPlaces", typeof(int), typeof(NumericSpin),
                            new UIPropertyMetadata(0, null, CoerceDecimalPlaces));

            ShowArrowsProperty =
                    DependencyProperty.Register(
                            "ShowArrows", typeof(bool), typeof(NumericSpin), new UIPropertyMetadata(BooleanBoxes.TrueBox));

            OverrideProperties();

            // The command fields are filled once here, so after the type is initialized the static
            // command properties return created commands.
            InitializeCommands();
        }

        /// <summary>
        /// Gets or sets DecimalPlaces property.
        /// </summary>
        public int DecimalPlaces {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Gets or sets ShowArrows property.
        /// </summary>
        public bool ShowArrows {
            get { return (bool)GetValue(ShowArrowsProperty); }
            set { SetValue(ShowArrowsProperty, BooleanBoxes.Box(value)); }
        }

        /// <summary>
        /// Maximum and Minimum become double's extremes, so any value is allowed until bounds are
        /// set; LargeChange 10 and SmallChange 1 are the step sizes the commands use.
        /// </summary>
        private static void OverrideProperties() {
            // Tell everyone there is new default style.
            DefaultStyleKeyProperty.OverrideMetadata(
                    typeof(NumericSpin), new FrameworkPropertyMetadata(typeof(NumericSpin)));

            // Override some default values.
            MaximumProperty.OverrideMetadata(
                    typeof(NumericSpin), new FrameworkPropertyMetadata(Double.MaxValue));
            
            MinimumProperty.OverrideMetadata(
                    typeof(NumericSpin), new FrameworkPropertyMetadata(Double.MinValue));

            LargeChangeProperty.OverrideMetadata(
                    typeof(NumericSpin), new FrameworkPropertyMetadata(10.0));

            SmallChangeProperty.OverrideMetadata(
                    typeof(NumericSpin), new FrameworkPropertyMetadata(1.0));
        }

        /// <summary>
        /// Coerces [Data]DecimalPlaces to a value >= 0.
        /// </summary>
        private static object CoerceDecimalPlaces(DependencyObject d, object value) {
            // Negative values and values that are not ints become 0.
            if (value is int) {
                var i = (int)value;
                return Math.Max(0, i);
            }

            return 0;
        }

        #region Command Properties
        /// <summary>
        /// Gets the static MaximizeValue RotuedCommand.
        /// </summary>
        public static RoutedCommand MaximizeValue {
            get { return _maximizeValueCommand; }
        }

        /// <summary>
        /// Gets the static MinimizeValue RotuedCommand.
        /// </summary>
        public static RoutedCommand MinimizeValue {
            get { return _minimizeValueCommand; }
        }

        /// <summary>
        /// Gets the static IncreaseLarge RotuedCommand.
        /// </summary>
        public static RoutedCommand IncreaseLarge {
            get { return _increaseLargeCommand; }
        }

        /// <summary>
        /// Gets the static IncreaseSmall RotuedCommand.
        /// </summary>
        public static RoutedCommand IncreaseSmall {
            get { return _increaseSmallCommand; }
        }

        /// <summary>
        /// Gets the static DecreaseLarge RotuedCommand.
        /// </summary>
        public static RoutedCommand DecreaseLarge {
            get { return _decreaseLargeCommand; }
        }

        /// <summary>
        /// Gets the static DecreaseSmall RotuedCommand.
        /// </summary>
        public static RoutedCommand DecreaseSmall {
            get { return _decreaseSmallCommand; }
        }
        #endregion
        
        #region Command Initialization
        /// <summary>
        /// Prior and Next are Page Up and Page Down for large steps, Up and Down give small steps,
        /// and Home and End go to the bounds. Class bindings make the handlers work for every
        /// NumericSpin without per-instance CommandBindings.
        /// </summary>
        private static void InitializeCommands() {
            _increaseLargeCommand =
                    new RoutedCommand(
                            "IncreaseLarge", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.Prior) }));

            _decreaseLargeCommand =
                    new RoutedCommand(
                            "DecreaseLarge", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.Next) }));

            _increaseSmallCommand = 
                    new RoutedCommand(
                            "IncreaseSmall", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.Up) }));

            _decreaseSmallCommand = 
                    new RoutedCommand(
                            "DecreaseSmall", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.Down) }));

            _minimizeValueCommand = 
                    new RoutedCommand(
                            "MinimizeValue", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.Home) }));

            _maximizeValueCommand = 
                    new RoutedCommand(
                            "MaximizeValue", 
                            typeof(NumericSpin),
                            new InputGestureCollection(new[] { new KeyGesture(Key.End) }));

            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_increaseLargeCommand, OnIncreaseLargeCommand));
            
            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_decreaseLargeCommand, OnDecreaseLargeCommand));

            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_increaseSmallCommand, OnIncreaseSmallCommand));

            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_decreaseSmallCommand, OnDecreaseSmallCommand));

            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_minimizeValueCommand, OnMinimizeValueCommand));

            CommandManager.RegisterClassCommandBinding(
                    typeof(NumericSpin), 
                    new CommandBinding(_maximizeValueCommand, OnMaximizeValueCommand));
        }
        #endregion
        
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or 
        /// internal processes (such as a rebuilding layout pass) call ApplyTemplate. In
        /// simplest terms, this means the method is called just before a UI element 
        /// displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate() {
            // Detaches from the previous template's box so it no longer reports to this control
            // after re-templating.
            if (_numericBox != null) {
                _numericBox.ValidateText -= OnNumericBoxValidateText;
            }
 
            base.OnApplyTemplate();

            // The cast throws if the part exists but is not a NumericBox; a missing part throws
            // just below.
            _numericBox = (NumericBox)GetTemplateChild(NumericBoxName);
            if (_numericBox == null) {
                throw new Exception(string.Format("Part named '{0}' could not be found.", NumericBoxName));
            }

            _numericBox.ValidateText += OnNumericBoxValidateText;
        }

        /// <summary>
        /// Parses with the format info and styles the NumericBox built, then accepts only values
        /// inside the range, bounds included. With Minimum 0 and Maximum 100, "100" passes, while
        /// "150" or unparseable text is rejected.
        /// </summary>
        private void OnNumericBoxValidateText(object sender, ValidateTextEventArgs e) {
            double doubleValue;
            if (!double.TryParse(e.Text, e.NumberStyles, e.NumberFormatInfo, out doubleValue)) {
                e.IsValid = false;
                return;
            }
            e.IsValid = doubleValue >= Minimum && doubleValue <= Maximum;
        }

        /// <summary>
        /// SetCurrentValue changes Value without replacing a binding on it.
        /// </summary>
        protected virtual void OnMinimizeValue() {
            SetCurrentValue(ValueProperty, Minimum);
        }

        /// <summary>
        /// Class handlers are static; sender is the element the command reached, and the call is
        /// ignored unless it is a NumericSpin.
        /// </summary>
        private static void OnMinimizeValueCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnMinimizeValue();
            }
        }

        protected virtual void OnMaximizeValue() {
            SetCurrentValue(ValueProperty, Maximum);
        }

        private static void OnMaximizeValueCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnMaximizeValue();
            }
        }

        /// <summary>
        /// RangeBase coerces Value into Minimum..Maximum, so with Value 95, Maximum 100 and
        /// LargeChange 10 the result is 100, not 105.
        /// </summary>
        protected virtual void OnIncreaseLarge() {
            SetCurrentValue(ValueProperty, Value + LargeChange);
        }

        private static void OnIncreaseLargeCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnIncreaseLarge();
            }
        }

        protected virtual void OnIncreaseSmall() {
            SetCurrentValue(ValueProperty, Value + SmallChange);
        }

        private static void OnIncreaseSmallCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnIncreaseSmall();
            }
        }

        /// <summary>
        /// With Value 0, Minimum -5 and LargeChange 10 the result is coerced to -5.
        /// </summary>
        protected virtual void OnDecreaseLarge() {
            SetCurrentValue(ValueProperty, Value - LargeChange);
        }

        private static void OnDecreaseLargeCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnDecreaseLarge();
            }
        }

        protected virtual void OnDecreaseSmall() {
            SetCurrentValue(ValueProperty, Value - SmallChange);
        }

        private static void OnDecreaseSmallCommand(object sender, ExecutedRoutedEventArgs e) {
            var c = sender as NumericSpin;
            if (c != null) {
                c.OnDecreaseSmall();
            }
        }
    }
}
