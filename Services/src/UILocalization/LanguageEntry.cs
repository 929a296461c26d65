using System.ComponentModel;
using System.Drawing;

namespace Services.UILocalization
{
    /// <summary>
    /// Helper class that represents every language entry that is presented
    /// in 'Language selection' drop-down of the main Reader window.
    /// </summary>
    public class LanguageEntry : INotifyPropertyChanged
    {
        private string _languageCode;

        /// <summary>
        /// Represents a non-translated English name of the language,
        /// which is shown to the users in the second line of every 
        /// drop-down item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Language code that will be used to determine, which resource pack 
        /// to load from assembly (currently in a form of "Culture" excerpt of
        /// the full resource name, such as "Line.de-DE" out of "LegacyPlugins.LPInterfaces.Line.de-DE.xaml").
        /// </summary>
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                // String equality compares content, so assigning an equal code, or null while the
                // code is still null, raises no event and the drop-down does no redundant update.
                if (_languageCode == value)
                    return;

                // The field is set before notifying, so handlers that read LanguageCode see the
                // new value.
                _languageCode = value;
                OnPropertyChanged("LanguageCode");
            }
        }
        
        /// <summary>
        /// Represents the flag icon that is shown to the users in every 
        /// drop-down item.
        /// </summary>
        public Image Icon { get; private set; }

        /// <summary>
        /// Creates new instance of 'LanguageEntry' helper class.
        /// </summary>
        /// <param name="languageCode"></param>
        /// <param name="name"></param>
        /// <param name="icon"></param>
        public LanguageEntry(string languageCode, string name, Image icon)
        {
            // Goes through the setter, but no listener can be attached yet, so nothing is notified
            // here.
            LanguageCode = languageCode;
            Name = name;
            Icon = icon;
        }

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Fires when any property of the 'LanguageEntry' class
        /// changes its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Actual method that raises 'PropertyChanged' event.
        /// </summary>
        /// <param name="propName">Name of the property that has changed its value.</param>
        public virtual void OnPropertyChanged(string propName)
        {
            // The local copy keeps a handler removed between the check and the call from causing a
            // null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
