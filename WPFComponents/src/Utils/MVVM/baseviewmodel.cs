using System.ComponentModel;
using System.Linq;

namespace WPFComponents.Utils.MVVM
{
    /// <summary>
    /// BaseViewModel class, some default implementation of ViewModel
    /// </summary>
    public class BaseViewModel:INotifyPropertyChanged
    {
        /// <summary>
        /// Only an attribute declared directly on the runtime type is used, since inherited ones
        /// are excluded. Returns null when there is no such attribute.
        /// </summary>
        internal string GetTemplateKey()
        {
            ViewModelTemplateAttribute viewModelTemplateAttribute = (ViewModelTemplateAttribute)GetType().GetCustomAttributes(typeof(ViewModelTemplateAttribute), false).FirstOrDefault();
            if (viewModelTemplateAttribute != null)
                return viewModelTemplateAttribute.TemplateKey;

            return null;
        }
    #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies a property changed.
        /// </summary>
        /// <param name="propName">The name of the property changed.</param>
        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
