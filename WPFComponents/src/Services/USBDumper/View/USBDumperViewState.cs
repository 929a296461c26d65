/*
 * Pairs each USBDumperState with four view flags: whether refresh and start are enabled, whether
 * stop is shown, and whether the general buttons are enabled. The flags are built once in a static
 * table keyed by state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using WPFComponents.Services.USBDumper.Controller;

namespace WPFComponents.Services.USBDumper.View
{
    class USBDumperViewState
    {
        internal USBDumperViewState(Boolean enableRefresh, Boolean enableStart, Boolean showStop,
                                    Boolean enableGeneralButtons)
        {
            EnableRefresh = enableRefresh;
            EnableStart = enableStart;
            ShowStop = showStop;
            EnableGeneralButtons = enableGeneralButtons;
        }

        internal Boolean EnableRefresh { get; private set; }
        internal Boolean EnableStart { get; private set; }
        internal Boolean ShowStop { get; private set; }
        internal Boolean EnableGeneralButtons { get; private set; }

        /// <summary>
        /// There are three entries. For example, DuringDump disables refresh and the general
        /// buttons, hides stop, and leaves start enabled. The properties are set only by the
        /// constructor, so the entries keep their flags.
        /// </summary>
        internal static readonly Dictionary<USBDumperState, USBDumperViewState> USBDumperStateToState =
            new Dictionary<USBDumperState, USBDumperViewState>
                {
                    { USBDumperState.Original, new USBDumperViewState(true, true, true, true) },
                    { USBDumperState.NoDrivesFound, new USBDumperViewState(true, false, true, false) },
                    { USBDumperState.DuringDump, new USBDumperViewState(false, true, false, false) }
                };
    }
}
