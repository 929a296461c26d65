// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command without a parameter: any parameter it is given is ignored.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(executeMethod == null ? null : new Action<object>(parameter => executeMethod()),
                   canExecuteMethod == null ? null : new Func<object, bool>(parameter => canExecuteMethod()))
        {
        }
    }
}
