/*
 * One entry of the watcher's type filter: a runtime type and whether values of exactly that type
 * are shown. Both setters raise change notifications but re-filter nothing; the watcher's filter
 * command does that.
 */
using System;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Debugger.Watcher
{
    public class PythonVariableTypeViewModel : BaseViewModel
    {
        private Type _type;

        private bool _isShown;

        public Type Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public bool IsShown
        {
            get
            {
                return _isShown;
            }
            set
            {
                _isShown = value;
                OnPropertyChanged("IsShown");
            }
        }
    }
}
