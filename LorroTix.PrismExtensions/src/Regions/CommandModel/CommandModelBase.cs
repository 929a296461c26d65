/*
 * Bindable base for command descriptions whose setters raise PropertyChanged only when the stored
 * value actually changes. Two getters fall back to another field: Hint returns Title while no hint
 * is set, and SmallIcon returns LargeIcon while no small icon is set.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
    /// <summary>
    /// The debugger display reads Hint, so a model without a hint shows its title twice.
    /// </summary>
    [DebuggerDisplay("Title = {Title}; Hint = {Hint}")]
    public abstract class CommandModelBase : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Typed object so a title or hint can be any content, not only text.
        /// </summary>
        private object _title;
        private object _hint;
        private string _description;
        private string _descriptionTitle;
        private ImageInfo _largeIcon;
        private ImageInfo _smallIcon;
        private string _sortingHint;

        public virtual object Title
        {
            get
            {
                return _title;
            }
            set
            {
                // The != on object compares references, so a different string instance with the
                // same text still counts as a change and raises PropertyChanged.
                if (_title != value)
                {
                    _title = value;
                    // Only Title is announced; a Hint that falls back to Title gets no change
                    // notice of its own.
                    RaisePropertyChanged("Title");
                }
            }
        }

        public virtual object Hint
        {
            get
            {
                // The fallback depends only on _hint being null; setting Hint back to null makes
                // it follow Title again.
                if (_hint == null)
                    return _title;
                return _hint;
            }
            set
            {
                if(_hint != value)
                {
                    _hint = value;
                    RaisePropertyChanged("Hint");
                }
            }
        }

        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // Here != on string compares text, so assigning equal text raises nothing.
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        public virtual string DescriptionTitle
        {
            get
            {
                return _descriptionTitle;
            }
            set
            {
                if(_descriptionTitle != value)
                {
                    _descriptionTitle = value;
                    RaisePropertyChanged("DescriptionTitle");
                }
            }
        }

        /// <summary>
        /// The converter is applied to values set from XAML or through other TypeConverter-aware
        /// code.
        /// </summary>
        [TypeConverter(typeof(ImageInfoConverter))]
        public virtual ImageInfo LargeIcon
        {
            get
            {
                return _largeIcon;
            }
            set
            {
                if (_largeIcon != value)
                {
                    _largeIcon = value;
                    RaisePropertyChanged("LargeIcon");
                }
            }
        }

        [TypeConverter(typeof(ImageInfoConverter))]
        public virtual ImageInfo SmallIcon
        {
            get
            {
                // Setting LargeIcon raises only LargeIcon, even while SmallIcon is returning it.
                if (_smallIcon == null)
                    return _largeIcon;
                return _smallIcon;
            }
            set 
            {
                if (_smallIcon != value)
                {
                    _smallIcon = value;
                    RaisePropertyChanged("SmallIcon");
                }
            }
        }

        /// <summary>
        /// Plain text key stored for ordering; this class does not read it anywhere.
        /// </summary>
        public virtual string SortingHint
        {
            get
            {
                return _sortingHint;
            }
            set
            {
                if(_sortingHint != value)
                {
                    _sortingHint = value;
                    RaisePropertyChanged("SortingHint");
                }
            }
        }
    }
}
