/*
 * A placeholder entry for the variable watcher. Its Name is always the fixed text "Loading
 * variables...", and its other members are plain auto-properties that callers set. This lets it
 * sit in the same IPythonVariableViewModel collections as real variable entries.
 */
using WPFComponents.Utils.MVVM;
using Utils.Collections;

namespace Presentation.Debugger.Watcher
{
    public class PythonVariablePlaceHolder : BaseViewModel, IPythonVariableViewModel
    {
        /// <summary>
        /// This property is read-only, so callers cannot change the label.
        /// </summary>
        public string Name
        {
            get
            {
                return "Loading variables...";
            }
        }

        public string Value
        {
            get;
            set;
        }

        public object RealValue
        {
            get;
            set;
        }
        public bool HasSubItems
        {
            get;
            set;
        }
        public bool IsExpanded
        {
            get;
            set;
        }
        public ObservableCollectionEx<IPythonVariableViewModel> Variables
        {
            get;
            set;
        }
    }
}
