/*
 * Contract for a device view model exposing the chosen device, project, chain, a run command and a
 * close event.
 */
using System;
using System.Windows.Input;
using Zalvetor.Physical.Chains.Domain;
using Data;
using Logic.Chains;

namespace WPFComponents.Utils.MVVM
{
    public interface IOpenDeviceViewModel
    {
        event Action OnClose;

        Device SelectedDevice { get; set; }
        ICommand RunChainCommand { get; }
        ProjectState Project { get; }
        ChainDefinition Chain { get; }
    }
}
