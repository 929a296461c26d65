/*
 * Implements ICommand with a Run method whose body does nothing when invoked.
 */
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.Tables.Commands
{
    internal class CreateConversationCommand : ICommand
    {
        public void Run()
        {
        }
    }
}
