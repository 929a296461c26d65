/*
 * A menu command that adds bindable display state (header, icon, tooltip, visibility, check state,
 * shortcut text) to the execute and can-execute delegates handled by DelegateCommand. Each setter
 * raises PropertyChanged only when the stored value actually changes, so bound UI refreshes
 * without repeated notifications. It also acts as a WPF weak event listener: any event delivered
 * to it through a weak event manager raises CanExecuteChanged, so the command's enabled state is
 * evaluated again. New instances start visible, unchecked and not checkable.
 */
using System;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;

namespace WPFComponents.Commands
{
    public class MenuCommand : DelegateCommand, INotifyPropertyChanged, IWeakEventListener
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Chains through the overloads to the full constructor, so every construction path sets
        /// IsVisible; arguments not supplied become null.
        /// </summary>
        public MenuCommand()
            : this(null, null)
        {
        }

        public MenuCommand(string header, Uri imageSource)
            : this(header, imageSource, null)
        {
        }

        public MenuCommand(string header, Uri imageSource, Action<object> execute)
            : this(header, imageSource, execute, null)
        {
        }

        public MenuCommand(string header, Uri imageSource, Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
            ImageSource = imageSource;
            Header = header;
            // Set explicitly because the bool field would otherwise start false; IsChecked and
            // IsCheckable keep their default of false.
            IsVisible = true;
        }

        public KeyGesture KeyGesture { get; set; }

        /// <summary>
        /// Computed on each read from KeyGesture, using the current thread's culture, and empty
        /// when no gesture is set. KeyGesture is a plain auto-property, so changing it raises no
        /// PropertyChanged for either property.
        /// </summary>
        public string InputGestureText
        {
            get
            {
                if (KeyGesture != null)
                    return KeyGesture.GetDisplayStringForCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                return string.Empty;
            }

        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set
            {
                // String inequality compares contents ordinally, so assigning equal text again
                // raises no notification.
                if (_header != value)
                {
                    _header = value;
                    RaisePropertyChanged("Header");
                }
            }
        }

        private string _toolTip;

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    RaisePropertyChanged("ToolTip");
                }
            }
        }

        private Uri _imageSource;

        [TypeConverter(typeof(UriTypeConverter))]
        public Uri ImageSource
        {
            get { return _imageSource; }
            set
            {
                // Uri overloads the inequality operator to compare by value, so assigning an equal
                // Uri held in a new instance raises nothing.
                if (_imageSource != value)
                {
                    _imageSource = value;
                    RaisePropertyChanged("ImageSource");
                }
            }
        }

        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        private bool _isCheckable;

        public bool IsCheckable
        {
            get { return _isCheckable; }
            set
            {
                if (_isCheckable != value)
                {
                    _isCheckable = value;
                    RaisePropertyChanged("IsCheckable");
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Any event, whatever the manager type, sender or arguments, only triggers
        /// RaiseCanExecuteChanged. Returning true reports to the weak event manager that the event
        /// was handled.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
            return true;
        }

        #endregion
    }
}
