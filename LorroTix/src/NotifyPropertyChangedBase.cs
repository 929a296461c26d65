using System.ComponentModel;

namespace LorroTix
{
    /// <summary>
    /// Base for view models and other observable objects: derived classes call RaisePropertyChanged
    /// from their setters.
    /// </summary>
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty or null name tells listeners that every property may have changed.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
