using Utils.Collections;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Debugger.Watcher
{
    /// <summary>
    /// Child that marks a node as expandable until its real members are loaded; its name is fixed.
    /// </summary>
    public class PythonVariablePlaceHolder : BaseViewModel, IPythonVariableViewModel
    {
        public string Name
        {
            get
            {
                return "Loading variables...";
            }
        }

        public string Value { get; set; }

        public object RealValue { get; set; }

        public bool HasSubItems { get; set; }

        public bool IsExpanded { get; set; }

        public ObservableCollectionEx<IPythonVariableViewModel> Variables { get; set; }
    }
}
