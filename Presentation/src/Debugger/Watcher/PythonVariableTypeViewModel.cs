/*
 * View-model holding a Type and a shown flag. Each setter stores the value and then raises
 * property-changed with that property's name, so bound views refresh.
 */
using System;
using WPFComponents.Utils.MVVM;

namespace Presentation.Debugger.Watcher
{
    public class PythonVariableTypeViewModel : BaseViewModel
    {
        private Type _type;
        private bool _isShown;

        public Type Type
        {
            get { return _type; }
            set
            {
                _type = value; 
                OnPropertyChanged("Type");
            }
        }

        public bool IsShown
        {
            get { return _isShown; }
            set
            {
                _isShown = value;
                OnPropertyChanged("IsShown");
            }
        }
    }
}
