/*
 * Maps dumper states to which view controls are enabled or shown. Each entry fixes the refresh,
 * start, stop and general-button flags for one state.
 */
using System.Collections.Generic;
using Presentation.Services.USBDumper.Controller;

namespace Presentation.Services.USBDumper.View
{
    internal class USBDumperViewState
    {
        /// <summary>
        /// For example, NoDrivesFound gives refresh enabled, start disabled, stop shown and general
        /// buttons disabled. Indexing with a state that has no entry throws KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<USBDumperState, USBDumperViewState> USBDumperStateToState =
                new Dictionary<USBDumperState, USBDumperViewState>()
                    {
                        {USBDumperState.Original, new USBDumperViewState(true, true, true, true)}, 
                        {USBDumperState.NoDrivesFound, new USBDumperViewState(true, false, true, false)},
                        {USBDumperState.DuringDump, new USBDumperViewState(false, true, false, false)}
                    };

        /// <summary>
        /// The argument order matches the properties: refresh, start, stop, general buttons.
        /// </summary>
        internal USBDumperViewState(bool enableRefresh, bool enableStart, bool showStop, bool enableGeneralButtons)
        {
            EnableRefresh = enableRefresh;
            EnableStart = enableStart;
            ShowStop = showStop;
            EnableGeneralButtons = enableGeneralButtons;
        }


        internal bool EnableRefresh { get; private set; }

        internal bool EnableStart { get; private set; }

        internal bool ShowStop { get; private set; }

        internal bool EnableGeneralButtons { get; private set; }
    }
}
