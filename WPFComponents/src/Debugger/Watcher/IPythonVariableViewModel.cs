/*
 * Describes a watched Python variable as a tree node: name and value text, the underlying object
 * in RealValue, and an expandable collection of child variables of the same type.
 */
using Microsoft.Scripting.Hosting.Shell.Remote;
using Utils.Collections;

namespace WPFComponents.Debugger.Watcher
{
    public interface IPythonVariableViewModel
    {
         string Name
        {
            get;
        }

         string Value
        {
            get;
        }

        object RealValue
        {
            get;
            set;
        }
        
        bool HasSubItems
        {
            get;
        }

        bool IsExpanded
        {
            get;
            set;
        }

        ObservableCollectionEx<IPythonVariableViewModel> Variables
        {
            get;
        }

    }
}
