/*
 * Extends the WPF DatePicker so that the selected date stays within optional MinCalendarValue and
 * MaxCalendarValue bounds and, when Year is positive, within that year. It can also show and read
 * the date text in a custom DateFormat. Changing a bound or Year corrects the selection at once
 * through AdjustSelectedDate, and at ContextIdle priority attaches the calendar and selection
 * handlers that keep enforcing the rules. Opening the calendar limits its visible range, and
 * closing it copies the calendar's choice back. A DateFormat change, also deferred, rebinds the
 * template text box through a private converter and makes Enter parse typed text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace WPFComponents.TimeZoneSelector.Controls
{
    /// <summary>
    /// Interaction logic for MinMaxDatePicker.xaml
    /// </summary>
    public partial class MinMaxDatePicker : DatePicker
    {
        /// <summary>
        /// Static, so one flag is shared by every instance: each constructor resets it to false,
        /// and RegisterEvents on any instance sets it to true.
        /// </summary>
        public static bool RegisteredToEvents;

        #region MinCalendarValue

        /// <summary>
        /// Lower bound for the selected date and, when set, the first date the drop-down calendar
        /// can show; null means no lower bound.
        /// </summary>
        public static readonly DependencyProperty MinCalendarValueProperty =
            DependencyProperty.Register(
                "MinCalendarValue",
                typeof(DateTime?),
                typeof(MinMaxDatePicker),
                new FrameworkPropertyMetadata(
                    null,
                    OnMinMaxValueChanged));

        #endregion

        #region MaxCalendarValue

        /// <summary>
        /// Upper bound for the selected date and, when set, the last date the drop-down calendar
        /// can show; null means no upper bound.
        /// </summary>
        public static readonly DependencyProperty MaxCalendarValueProperty =
            DependencyProperty.Register(
                "MaxCalendarValue",
                typeof(DateTime?),
                typeof(MinMaxDatePicker),
                new FrameworkPropertyMetadata(
                    null,
                    OnMinMaxValueChanged));
        #endregion

        #region Year

        /// <summary>
        /// A positive value forces the selected date into that year, and the default 0 turns the
        /// year rule off. Any nonzero value also limits the calendar to that whole year where no
        /// bound overrides it.
        /// </summary>
        public static readonly DependencyProperty YearProperty =
            DependencyProperty.Register(
                "Year",
                typeof(int),
                typeof(MinMaxDatePicker),
                new FrameworkPropertyMetadata(
                    0,
                    OnMinMaxYearValueChanged));

        #endregion

        #region DateFormat

        /// <summary>
        /// While this is never set, the callback does not run and the DatePicker keeps its own text
        /// handling.
        /// </summary>
        public static readonly DependencyProperty DateFormatProperty =
            DependencyProperty.Register(
                "DateFormat",
                typeof(string),
                typeof(MinMaxDatePicker),
                new FrameworkPropertyMetadata(null, OnDateFormatChanged));
        #endregion

        public MinMaxDatePicker()
        {
            RegisteredToEvents = false;
        }

        public DateTime? MinCalendarValue
        {
            get { return (DateTime?)GetValue(MinCalendarValueProperty); }
            set { SetValue(MinCalendarValueProperty, value); }
        }

        public DateTime? MaxCalendarValue
        {
            get { return (DateTime?)GetValue(MaxCalendarValueProperty); }
            set { SetValue(MaxCalendarValueProperty, value); }
        }

        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }

        private static void OnMinMaxYearValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)d;
            // Attaching the handlers is deferred to ContextIdle so it runs after pending layout
            // and binding work, but the date check on the next line runs immediately.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action<MinMaxDatePicker, DependencyPropertyChangedEventArgs>(RegisterEvents), datePicker, e);
            datePicker.AdjustSelectedDate();
        }

        private static void OnMinMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)d;
            // Both bounds share this callback, with the same deferred attachment and immediate
            // check as the Year callback.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action<MinMaxDatePicker, DependencyPropertyChangedEventArgs>(RegisterEvents), datePicker, e);
            datePicker.AdjustSelectedDate();
        }

        /// <summary>
        /// Removes each of the three handlers before adding it again, so several property changes
        /// still leave each handler attached only once.
        /// </summary>
        private static void RegisterEvents(MinMaxDatePicker datePicker, DependencyPropertyChangedEventArgs e)
        {
            // Returns early only when the == comparison of the boxed old and new values holds.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            datePicker.CalendarOpened -= new RoutedEventHandler(DatePickerCalendarOpened);
            datePicker.CalendarClosed -= new RoutedEventHandler(DatePickerCalendarClosed);
            datePicker.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(SelectedDateWasChanged);

            datePicker.CalendarOpened += new RoutedEventHandler(DatePickerCalendarOpened);
            datePicker.CalendarClosed += new RoutedEventHandler(DatePickerCalendarClosed);
            datePicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(SelectedDateWasChanged);

            RegisteredToEvents = true;
        }

        /// <summary>
        /// Runs on every SelectedDate change, including those made by AdjustSelectedDate itself.
        /// The second pass finds the date already in the year and within the bounds, or null, and
        /// returns without setting it, so the recursion stops.
        /// </summary>
        static void SelectedDateWasChanged(object sender, SelectionChangedEventArgs e)
        {
            MinMaxDatePicker datePicker = sender as MinMaxDatePicker;
            if (datePicker == null)
            {
                return;
            }
            datePicker.AdjustSelectedDate();
        }

        /// <summary>
        /// A null date is left alone, a date in another year is moved to Year with the same month
        /// and day, and a date outside the bounds becomes null. Missing bounds count as
        /// DateTime.MinValue and DateTime.MaxValue, so they reject nothing.
        /// </summary>
        public void AdjustSelectedDate()
        {
            if (SelectedDate == null)
            {
                return;
            }
            if (Year > 0)
            {
                if (SelectedDate.Value.Year != Year)
                {
                    // With Year 2020, a selection on day 15 of month 3 of 2018 becomes day 15 of
                    // month 3 of 2020 if that lies within the bounds, otherwise null. The
                    // constructor throws for a day missing in the target year, such as day 29 of
                    // month 2 in a non-leap year, and the catch then clears the selection.
                    try
                    {
                        // Switch the year afterwards only.
                        DateTime date = new DateTime(Year, SelectedDate.Value.Month, SelectedDate.Value.Day);
                        if (date >= (MinCalendarValue ?? DateTime.MinValue) 
                            && date <= (MaxCalendarValue ?? DateTime.MaxValue))
                        {
                             SelectedDate = date;
                        }
                        else
                        {
                            SelectedDate = null;
                        }
                    }
                    catch (Exception)
                    {
                        // If the selected date could not be created, set it to 
                        // empty.
                        SelectedDate = null;
                    }
                    // The bounds were already checked for the moved date, so the general range
                    // test below is skipped.
                    return;
                }
            }

            // SelectedDate is non-null here, so these lifted comparisons test the actual date
            // against the effective bounds.
            if (SelectedDate >= (MinCalendarValue ?? DateTime.MinValue) 
                && SelectedDate <= (MaxCalendarValue ?? DateTime.MaxValue))
            {
                return;
            }
            SelectedDate = null;
        }

        /// <summary>
        /// Copies the drop-down calendar's selection into the picker; if the value changes, that
        /// also runs AdjustSelectedDate through SelectedDateChanged. With a DateFormat, it then
        /// writes the adjusted date straight into the template text box, or clears the text when
        /// the date was rejected.
        /// </summary>
        static void DatePickerCalendarClosed(object sender, RoutedEventArgs e)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)sender;
            System.Windows.Controls.Calendar cal = GetDatePickerCalendar(sender);
            datePicker.SelectedDate = cal.SelectedDate;
            if (!string.IsNullOrEmpty(datePicker.DateFormat))
            {
                TextBox tb = GetTextBox(datePicker);
                tb.Text = datePicker.SelectedDate.HasValue ? datePicker.SelectedDate.Value.ToString(datePicker.DateFormat) : null;
            }
        }

        /// <summary>
        /// Before the drop-down shows, limits the calendar to the bounds, and a missing bound falls
        /// back to the matching edge of Year when Year is nonzero. For example, Year 2022 with no
        /// bounds gives month 1 day 1 through month 12 day 31 of 2022, while a MinCalendarValue
        /// replaces only the start.
        /// </summary>
        static void DatePickerCalendarOpened(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Calendar cal = GetDatePickerCalendar(sender);
            MinMaxDatePicker datePicker = (MinMaxDatePicker)sender;
            int year = datePicker.Year;
            cal.DisplayDateStart = datePicker.MinCalendarValue != null ? datePicker.MinCalendarValue.Value : year != 0 ? new DateTime(year, 1, 1) : (DateTime?)null;
            cal.DisplayDateEnd = datePicker.MaxCalendarValue != null ? datePicker.MaxCalendarValue.Value : year != 0 ? new DateTime(year, 12, 31) : (DateTime?)null;
            if (datePicker.SelectedDate.HasValue)
            {
                // To have the display (first page of date) on the selected date,
                // we have to set the DisplayDate explicitely. Otherwise, the calendar might
                // display a wrong page.
                cal.DisplayDate = datePicker.SelectedDate.Value;
            }
            else
            {
                if (cal.DisplayDateStart.HasValue)
                {
                    // If there isn't a selected date, the displayed date will be the first displayable date.
                    cal.DisplayDate = cal.DisplayDateStart.Value;
                }
            }
        }

        /// <summary>
        /// Expects the template to hold a Popup named PART_Popup whose child is the Calendar;
        /// without that popup the Child access throws.
        /// </summary>
        private static System.Windows.Controls.Calendar GetDatePickerCalendar(object sender)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)sender;
            Popup popup = (Popup)datePicker.Template.FindName("PART_Popup", datePicker);
            return (System.Windows.Controls.Calendar)popup.Child;
        }

        /// <summary>
        /// Does not call ApplyTemplate first, so it depends on the template already being built.
        /// </summary>
        private static TextBox GetTextBox(object sender)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)sender;
            return (TextBox)datePicker.Template.FindName("PART_TextBox", datePicker);
        }

        #region helpers for DateFormat property

        public string DateFormat
        {
            get { return (string)GetValue(DateFormatProperty); }
            set { SetValue(DateFormatProperty, value); }
        }

        private static void OnDateFormatChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            MinMaxDatePicker datePicker = (MinMaxDatePicker)dobj;
            // we need to wait until template is rebuilded
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action<MinMaxDatePicker>(ApplyDateFormat), datePicker);
        }

        /// <summary>
        /// Binds the text box's Text to SelectedDate through the converter, passing the picker and
        /// the current format as the parameter. Because the format is fixed at binding time, each
        /// DateFormat change builds a new binding. The RelativeSource sets only AncestorType, so it
        /// searches up from the text box to the picker.
        /// </summary>
        private static void ApplyDateFormat(MinMaxDatePicker datePicker)
        {
            // in loaded datePicker's binding is overwrited by standard binding
            Binding bindingSelectedDate = new Binding("SelectedDate")
            {
                RelativeSource = new RelativeSource
                {
                    AncestorType = typeof(MinMaxDatePicker)
                },
                Converter = new DatePickerDateTimeConverter(),
                ConverterParameter = new Tuple<MinMaxDatePicker, string>(datePicker, datePicker.DateFormat)
            };
            // Going through GetTemplateTextBox makes sure the template exists before PART_TextBox
            // is looked up.
            var textBox = GetTemplateTextBox(datePicker);
            textBox.SetBinding(TextBox.TextProperty, bindingSelectedDate);
            // Removing before adding keeps repeated format changes from attaching these handlers
            // more than once.
            textBox.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
            textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
            datePicker.CalendarOpened -= DatePickerOnCalendarOpened;
            datePicker.CalendarOpened += DatePickerOnCalendarOpened;
        }

        /// <summary>
        /// ApplyTemplate builds the visual tree if it is not built yet, so FindName can reach
        /// PART_TextBox; a template without that part yields null.
        /// </summary>
        private static TextBox GetTemplateTextBox(Control control)
        {
            control.ApplyTemplate();
            return (TextBox)control.Template.FindName("PART_TextBox", control);
        }

        /// <summary>
        /// Only Enter is acted on, and it is marked handled so ordinary key handlers after this
        /// preview stage do not act on it. The typed text is parsed with DateFormat and written to
        /// SelectedDate, which in turn runs AdjustSelectedDate.
        /// </summary>
        private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            e.Handled = true;
            TextBox textBox = (TextBox)sender;
            // The text box comes from the picker's template, so its TemplatedParent is the picker.
            var datePicker = (MinMaxDatePicker)textBox.TemplatedParent;
            string dateStr = textBox.Text;
            string dateFormat = datePicker.DateFormat;
            datePicker.SelectedDate = DatePickerDateTimeConverter.StringToDateTime(datePicker, dateFormat, dateStr);
        }

        /// <summary>
        /// Rewrites the text in DateFormat whenever the calendar opens, so text typed but not
        /// committed with Enter is replaced by the formatted current selection.
        /// </summary>
        private static void DatePickerOnCalendarOpened(object sender, RoutedEventArgs e)
        {
            var datePicker = (MinMaxDatePicker)sender;
            var textBox = GetTemplateTextBox(datePicker);
            string formatStr = datePicker.DateFormat;
            textBox.Text = DatePickerDateTimeConverter.DateTimeToString(formatStr, datePicker.SelectedDate);
        }

        /// <summary>
        /// The parameter must be a tuple of the picker and the format string. ConvertBack needs the
        /// picker to fall back on its current date.
        /// </summary>
        private class DatePickerDateTimeConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                string formatStr = ((Tuple<MinMaxDatePicker, string>)parameter).Item2;
                var selectedDate = (DateTime?)value;
                return DateTimeToString(formatStr, selectedDate);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var parms = (Tuple<MinMaxDatePicker, string>) parameter;
                var dateStr = (string)value;
                return StringToDateTime(parms.Item1, parms.Item2, dateStr);
            }

            /// <summary>
            /// A null date gives null text, which empties the text box. With format "dd.MM.yyyy",
            /// day 5 of month 3 of 2021 gives "05.03.2021".
            /// </summary>
            public static string DateTimeToString(string formatStr, DateTime? selectedDate)
            {
                if (!selectedDate.HasValue)
                {
                    return null;
                }
                return selectedDate.Value.ToString(formatStr);

            }

            /// <summary>
            /// Tries the exact format first, then a general parse in the current culture, and if
            /// both fail returns the picker's current SelectedDate, so unreadable text leaves the
            /// date unchanged. With "dd.MM.yyyy", "05.03.2021" parses exactly, while "garbage"
            /// returns the previous selection.
            /// </summary>
            public static DateTime? StringToDateTime(DatePicker datePicker, string formatStr, string dateStr)
            {
                DateTime dateTime;
                bool isParsed = DateTime.TryParseExact(dateStr, formatStr, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime);
                if (!isParsed)
                {
                    isParsed = DateTime.TryParse(dateStr, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime);
                }
                if (!isParsed)
                {
                    return datePicker.SelectedDate;                   
                }
                return dateTime;
            }
        }

        #endregion
    }
}
