using System.ComponentModel;

namespace Zalvetor.Common.Utils.WPF.MVVM
{
    /// <summary>
    /// Base of view models that tell bindings about their property changes.
    /// </summary>
    public abstract class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells listeners that every property may have changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
