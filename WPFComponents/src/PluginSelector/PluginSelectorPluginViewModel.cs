/*
 * Pairs a plugin definition with a selection flag for data binding, and tells listeners through
 * PropertyChanged whenever either property is set.
 */
using System.ComponentModel;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.PluginSelector
{
    public class PluginSelectorPluginViewModel : INotifyPropertyChanged
    {
        private PluginDefinition _pluginDef;
        private bool _isSelected = false;
        public PluginDefinition Plugin
        {
            get { return _pluginDef; }
            set { _pluginDef = value; OnPropertyChanged("Plugin"); }
        }

        public bool IsSelected { 
            get{return _isSelected;}
            // Notifies on every assignment, even when the new value equals the old one.
            set{_isSelected = value; OnPropertyChanged("IsSelected");}
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
