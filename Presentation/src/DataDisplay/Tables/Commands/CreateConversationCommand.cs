/*
 * Defines an ICommand whose Run method has an empty body, so invoking it changes no state and
 * produces no output.
 */
using Presentation.Core;
using Presentation.DataReceiving;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Presentation.Resources;
using Presentation.DataDisplay.ConversationsView;
using Presentation.Windows;
using Logic.Data.MetaData.MetaTypes;
using Microsoft.Practices.Unity;

namespace Presentation.DataDisplay.Tables.Commands
{
    class CreateConversationCommand : ICommand
    {
        public void Run()
        {
        }
    }
}
