/*
 * Lets a view pick a device and then run a chain for it. The command creates a fresh project state
 * for the selected device, fetches its chain, and raises OnClose so the caller can read Project
 * and Chain.
 */
using System;
using System.Windows.Input;
using Zalvetor.Physical.Chains.Domain;
using Data;
using Logic.Chains;
using Logic.Services.Chain;
using WPFComponents.Utils;

namespace WPFComponents.Utils.MVVM
{
    public class OpenDeviceViewModel : IOpenDeviceViewModel
    {
        public event Action OnClose;

        public Device SelectedDevice { get; set; }

        public ProjectState Project { get; private set; }

        public ChainDefinition Chain { get; private set; }


        #region Commands

        /// <summary>
        /// Each read builds a new command, and it can run only while a device is selected.
        /// </summary>
        public ICommand RunChainCommand
        {
            get
            {
                return new ActionCommand(
                    execute: RunChain,
                    canExecute: CanExecuteRunChainCommand);
            }
        }

        private bool CanExecuteRunChainCommand()
        {
            return SelectedDevice != null;
        }

        private void RunChain()
        {
            Project = new ProjectState(Guid.NewGuid()) { Device = SelectedDevice.Name };
            Chain = ChainService.GetChain(Project);
            if (OnClose != null)
            {
                OnClose();
            }
        }

        #endregion
    }
}
