namespace WPFComponents.TextViewer
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;

    /// <summary>
    /// Describes a selectable text encoding.
    /// </summary>
    public class TextEncoding : INotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isSubMenuOpen;

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        /// <value>
        /// The encoding.
        /// </value>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the code page.
        /// </summary>
        /// <value>
        /// The code page.
        /// </value>
        public int CodePage { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the group title.
        /// </summary>
        /// <value>
        /// The group title.
        /// </value>
        public string GroupTitle { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the preamble.
        /// </summary>
        /// <value>
        /// The preamble.
        /// </value>
        public byte[] Preamble { get; set; }

        /// <summary>
        /// Gets or sets the windows code page.
        /// </summary>
        /// <value>
        /// The windows code page.
        /// </value>
        public int WindowsCodePage { get; set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public List<TextEncoding> Children { get; set; }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Returning early on an unchanged value means listeners only hear about real
                // changes to the selection.
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the sub menu of this instance is opened.
        /// </summary>
        public bool IsSubMenuOpened
        {
            get { return _isSubMenuOpen; }
            set
            {
                // Unlike IsSelected, this raises PropertyChanged even when the value is unchanged,
                // so every assignment notifies listeners.
                _isSubMenuOpen = value;
                OnPropertyChanged("IsSubMenuOpened");
            }
        }
        #endregion

        #region Constructor

        public TextEncoding()
        {
            // Children starts as an empty list rather than null, so callers can enumerate or add
            // to it right away. It stays non-null unless the setter is given null.
            Children = new List<TextEncoding>();
        }

        #endregion

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, the event field is null and nothing is raised.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
