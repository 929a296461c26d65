/*
 * Bundles a search string, its case and whole-word options and a color string with a SearchMatch.
 */
using System.ComponentModel;
using Data.Models;

namespace Data {
    public class HighlightedMatch : INotifyPropertyChanged {
        /// <summary>
        /// Raises PropertyChanged for the given name. The auto-properties below do not call it.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string SearchString { get; set; }
        public bool CaseSensitive { get; set; }
        public bool WholeWordOnly { get; set; }

        public string ColorString { get; set; }

        public SearchMatch SearchMatch { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
