/*
 * Lets XAML close a dialog by binding a nullable bool, and lets a window size itself from attached
 * Width, Height and min/max values declared on its content. Setting DialogResult copies the value
 * to Window.DialogResult, retrying on Loaded if the window rejects it, and writes the final result
 * back when the window closes. When PrefferedSize is set, the window's Loaded handler optionally
 * switches to right-to-left. It then finds a ContentPresenter (by ContainerName or the first one
 * in the visual tree) and copies sizes from that presenter's first visual child onto the window.
 * It repeats this on ContentRendered until sizing succeeds or no presenter exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LorroTix;

namespace Common.WPF.UI.Helpers
{
    public static class WindowExtensions
    {
        #region Properties

        /// <summary>
        /// Binds two-way by default, so a view model bound here also receives the value written
        /// back when the window closes.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(WindowExtensions),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnDialogResultChanged));

        /// <summary>
        /// Private flag set once the window has closed; it stops later DialogResult changes from
        /// touching a closed window.
        /// </summary>
        private static readonly DependencyProperty WindowIsClosedProperty =
            DependencyProperty.RegisterAttached("WindowIsClosed", typeof(bool), typeof(WindowExtensions),
                new UIPropertyMetadata(BooleanBoxes.FalseBox));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof(double), typeof(WindowExtensions),
                new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// Defaults to 550, so content that sets no Height still sizes the window to 550 when
        /// PrefferedSize is used, while Width defaults to NaN.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.RegisterAttached("Height", typeof(double), typeof(WindowExtensions),
                new UIPropertyMetadata(550d));

        public static readonly DependencyProperty ContainerNameProperty =
            DependencyProperty.RegisterAttached("ContainerName", typeof (string), typeof (WindowExtensions),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Only a change of value runs the callback, so setting True on a window that is not yet
        /// loaded schedules sizing for its Loaded event.
        /// </summary>
        public static readonly DependencyProperty PrefferedSizeProperty =
            DependencyProperty.RegisterAttached("PrefferedSize", typeof (bool), typeof (WindowExtensions),
                new UIPropertyMetadata(BooleanBoxes.FalseBox, OnPrefferedSizeChanged));

        [AttachedPropertyBrowsableForType(typeof (Window))]
        public static bool? GetDialogResult(Window obj)
        {
            return obj.GetValue(DialogResultProperty) as bool?;
        }

        [AttachedPropertyBrowsableForType(typeof (Window))]
        public static void SetDialogResult(Window obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }
        #endregion

        #region Event handlers for attached properties

        private static void OnDialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;

            // Returns early once the window has closed; this is what makes the write-back in
            // OnWindowClosed harmless.
            if (window == null || GetWindowIsClosed(window)) return;

            // Removing before adding keeps exactly one Closed subscription however many times the
            // value changes.
            window.Closed -= OnWindowClosed;
            window.Closed += OnWindowClosed;

            // A null value only arms the Closed handler and never resets Window.DialogResult.
            if (!((bool?)e.NewValue).HasValue) return;

            // Window.DialogResult can throw InvalidOperationException, for example when the window
            // was not shown as a dialog yet. The value is then re-applied from the attached
            // property once the window loads.
            try
            {
                window.DialogResult = (bool?)e.NewValue;
            }
            catch (InvalidOperationException)
            {
                //try to workaround: "Cannot set the DialogResult property of a Window that has already been closed."
                window.Loaded -= OnWindowLoaded;
                window.Loaded += OnWindowLoaded;
            }
        }

        private static void OnWindowClosed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.Closed -= OnWindowClosed;
            // Marks the window closed before writing back, so the SetDialogResult below re-enters
            // OnDialogResultChanged and returns at the closed check.
            SetWindowIsClosed(window, true);
            // Publishes the result the window actually closed with, such as null after closing via
            // the title bar, to any two-way binding.
            WindowExtensions.SetDialogResult(window, window.DialogResult);
        }

        /// <summary>
        /// Runs once, then unsubscribes, and applies whatever attached value is current at load
        /// time.
        /// </summary>
        private static void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            window.Loaded -= OnWindowLoaded;
            var autoClose = WindowExtensions.GetDialogResult(window);
            window.DialogResult = autoClose;
        }

        private static bool GetWindowIsClosed(Window obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(WindowIsClosedProperty));
        }

        private static void SetWindowIsClosed(Window obj, bool value)
        {
            obj.SetValue(WindowIsClosedProperty, BooleanBoxes.Box(value));
        }


        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [TypeConverter(typeof(LengthConverter))]
        public static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(WidthProperty, value);
        }

        public static double GetHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeightProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [TypeConverter(typeof(LengthConverter))]
        public static void SetHeight(DependencyObject obj, double? value)
        {
            obj.SetValue(HeightProperty, value);
        }

        public static string GetContainerName(DependencyObject obj)
        {
            return (string)obj.GetValue(WindowExtensions.ContainerNameProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetContainerName(DependencyObject obj, string value)
        {
            obj.SetValue(WindowExtensions.ContainerNameProperty, value);
        }

        public static bool GetPrefferedSize(DependencyObject obj)
        {
            return (bool)obj.GetValue(WindowExtensions.PrefferedSizeProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetPrefferedSize(DependencyObject obj, bool value)
        {
            obj.SetValue(WindowExtensions.PrefferedSizeProperty, value);
        }
        private static void OnPrefferedSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;

            // A window that is already loaded is not resized here; only windows still loading get
            // the handler.
            if (!window.IsLoaded)
                window.Loaded += Window_Loaded;
        }
        #endregion

        #region Event handlers
        private static void window_ContentRendered(object sender, EventArgs e)
        {
            var window = sender as Window;

            if (window.Content != null)
                SetWindowMessure(window);
        }


        private static void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var window = sender as Window;
            

            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                // BaseValueSource values up to Default mean FlowDirection was not set locally, by
                // style or by inheritance, so an explicit choice is never overridden.
                if (DependencyPropertyHelper.GetValueSource(window, FrameworkElement.FlowDirectionProperty).BaseValueSource <=
                    BaseValueSource.Default)
                {
                    window.FlowDirection = FlowDirection.RightToLeft;
                }
            }

            // Sizing is attempted now and again after rendering, because the content's visual tree
            // may not exist yet during Loaded.
            window.ContentRendered += new EventHandler(window_ContentRendered);
            SetWindowMessure(window);

        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Finds all child elements of the passed typed visual element.
        /// </summary>
        /// <typeparam name="T">The type of child element to find.</typeparam>
        /// <param name="depObj">The visual element whose children are being searched.</param>
        /// <returns>An Enumerable containing all childern of the parent visual element
        /// that are of the type passsed as T.</returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            // Walks depth-first and lazily; a match is yielded before its own descendants, so
            // First() gives the outermost match in tree order. A null root yields nothing.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        private static void SetWindowByElement(DependencyObject dObj,Window window)
        {
            var element = dObj as FrameworkElement;
            
            if (element != null)
            {
                // Switching SizeToContent to Manual lets the explicit Width and Height take
                // effect. Example: content with Height 400 and no Width gives the window Height
                // 400 and Width NaN.
                window.SetValue(Window.SizeToContentProperty, SizeToContent.Manual);
                window.Width = GetWidth(element);
                window.Height = GetHeight(element);
                window.MaxHeight = element.MaxHeight;
                window.MaxWidth = element.MaxWidth;
                window.MinHeight = element.MinHeight;
                window.MinWidth = element.MinWidth;
            }
            // Unsubscribing here, even when the child is not a FrameworkElement, limits
            // ContentRendered sizing to one successful attempt.
            window.ContentRendered -= window_ContentRendered;
        }

        /// <summary>
        /// Takes the first element in depth-first order whose Name matches. It returns that element
        /// if it is a ContentPresenter, otherwise the first ContentPresenter inside it, else null.
        /// </summary>
        private static ContentPresenter GetContainerByName(string containerName,Window window)
        {
            DependencyObject root = null;
            foreach (FrameworkElement element in FindVisualChildren<FrameworkElement>(window))
            {
                if (element.Name == containerName)
                {
                    root = element;
                    break;
                }
            }
            if (root != null)
            {
                if (root is ContentPresenter)
                    return (ContentPresenter)root;
                var container = FindVisualChildren<ContentPresenter>(root);

                if (container.Any())
                    return container.First();
            }
            return null;
        }


        private static void SetWindowMessure(Window window)
        {
            DependencyObject root = null;

            var containerName = GetContainerName(window);
            // A blank or whitespace name falls back to the first ContentPresenter anywhere in the
            // window.
            if (!string.IsNullOrWhiteSpace(containerName))
            {
                root = GetContainerByName(containerName, window);
            }
            else
            {
                var container = FindVisualChildren<ContentPresenter>(window);

                if (container.Any())
                    root = container.First();
            }

            

            // With no presenter found, the ContentRendered hook is dropped so rendering stops
            // retrying.
            if (root == null)
            {
                window.ContentRendered -= window_ContentRendered;
                return;
            }

            // A presenter with no visual child yet leaves the ContentRendered hook in place, so a
            // later render can retry the sizing.
            if (VisualTreeHelper.GetChildrenCount(root) > 0)
            {
                DependencyObject dObj = VisualTreeHelper.GetChild(root, 0);
                if (dObj == null) return;
                SetWindowByElement(dObj, window);
            }
        }
        #endregion
    }
}
