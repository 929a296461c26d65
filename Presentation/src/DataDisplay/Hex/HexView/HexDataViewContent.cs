/*
 * Hosts a WinForms hex viewer control inside WPF content through a WindowsFormsHost and exposes it
 * to its HexDataViewController. Initialize loads the controller's configuration and routes the
 * control's data, offset, selection, visible-data and highlight events to the controller; Dispose
 * unhooks them and releases the host, the control, the info popup and any context menu. Most
 * public members check WorkspaceManager.InvokeRequired and, when off the UI thread, re-issue the
 * same call through WorkspaceManager and return, so the control is touched on the UI thread.
 * Configuration updates reload the controller's settings and repaint the control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Common.Resources;
using Components.HexView;
using Components.LinksPopup;
using Components.PopupWindow;
using Logic.Services.ApplicationConfiguration;
using Presentation.Core;
using Presentation.Workspace;
using Services.Configuration;
using Utils.Collections;
using WPFComponents.Utils;
using Point = System.Drawing.Point;

namespace Presentation.DataDisplay.Hex.HexView
{
    internal class HexDataViewContent : AbstractViewContent<HexDataViewController>
    {
        #region Hex view message consts.
        /// <summary>
        /// Win32 SendMessage, used by FocusControl and UnfocusControl to deliver focus messages
        /// straight to the control's window handle.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern uint SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        #endregion

        /// <summary>
        /// Becomes the view's Content and owns the hex control as its Child.
        /// </summary>
        private readonly WindowsFormsHost _windowsFormsHost;

        private readonly HexViewControl _hexViewControl;
        private readonly HexDataViewInfoFrame _hexDataViewInfoFrame;
        /// <summary>
        /// Created by SetContexMenuStrip the first time it is enabled; stays null until then.
        /// </summary>
        private HexDataViewContextMenuStrip _contexMenuStrip;

        public HexDataViewContent()
        {
            Title = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexView");

            _hexViewControl = new HexViewControl
            {
                Dock = DockStyle.Fill,
                DrawVerticalScroll = true,
                HighlightEventDelay = 600
            };

            // Info popup bound to this view; ShowInfoFrame and SetInfoFrame show it, and
            // HideInfoFrame hides it.
            _hexDataViewInfoFrame = new HexDataViewInfoFrame(this);

            Content = _windowsFormsHost = new WindowsFormsHost
            {
                Child = _hexViewControl
            };
        }

        /// <summary>
        /// Passes keys the control raises as dialog keys on to the controller's shortcut handling.
        /// </summary>
        private void HexViewControlProcessDialogKeyEvent(object sender, Keys keyData)
        {
            Controller.ProcessShortcutKeys(keyData);
        }

        public override void Initialize()
        {
            // Configuration is loaded before the control events are hooked and before the base
            // initialization runs.
            Controller.LoadConfiguration();
            _hexViewControl.ProcessDialogKeyEvent += HexViewControlProcessDialogKeyEvent;
            _hexViewControl.DataChanged += Controller.OnDataChanged;
            _hexViewControl.OffsetChanged += Controller.OnOffsetChanged;
            _hexViewControl.SelectionChanged += Controller.OnSelectionChanged;
            _hexViewControl.VisibleDataChanged += Controller.OnVisibleDataChanged;
            _hexViewControl.ActiveHighlightsChanged += Controller.OnActiveHighlightsChanged;
            // This is a static event, so the subscription keeps this view referenced until Dispose
            // removes it.
            ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;

            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);

                _hexViewControl.ProcessDialogKeyEvent -= HexViewControlProcessDialogKeyEvent;
                _hexViewControl.DataChanged -= Controller.OnDataChanged;
                _hexViewControl.OffsetChanged -= Controller.OnOffsetChanged;
                _hexViewControl.SelectionChanged -= Controller.OnSelectionChanged;
                _hexViewControl.VisibleDataChanged -= Controller.OnVisibleDataChanged;
                _hexViewControl.ActiveHighlightsChanged -= Controller.OnActiveHighlightsChanged;
                _hexViewControl.Dispose();
                ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;

                _hexDataViewInfoFrame.Dispose();

                // The menu exists only if SetContexMenuStrip was ever called with true.
                if (_contexMenuStrip != null)
                {
                    _contexMenuStrip.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public override void OnSelected() { }

        public override void OnDeselected() { }

        public void ShowInfoFrame()
        {
            // Shows only when Clip is set and the frame holds at least one link; otherwise the
            // call does nothing.
            if (_hexDataViewInfoFrame.Clip && (_hexDataViewInfoFrame.Links.Count > 0))
            {
                _hexDataViewInfoFrame.Show(Point.Empty, true);
            }
        }

        public void HideInfoFrame(bool force)
        {
            // A non-forced hide passes the mouse-leave and mouse-move hide types combined into one
            // flag value; a forced hide passes only Forced.
            if (!force)
            {
                _hexDataViewInfoFrame.Hide(
                    PopupWindowHideTypes.HideByMouseLeave |
                    PopupWindowHideTypes.HideByMouseMove);
            }
            else
            {
                _hexDataViewInfoFrame.Hide(PopupWindowHideTypes.Forced);
            }
        }

        private void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            // Reloads settings through the controller, then invalidates the control so they get
            // painted.
            Controller.LoadConfiguration();
            Redraw();
        }

        /// <summary>
        /// Copies each display setting of cfg onto the matching control property, replacing all of
        /// them in one call.
        /// </summary>
        public void SetConfiguration(HexDataViewConfiguration cfg)
        {
            _hexViewControl.DrawAddress = cfg.DrawLineNumbers;
            _hexViewControl.DrawStringData = cfg.DrawStringData;
            _hexViewControl.DrawSeperationgLines = cfg.DrawSeperationLines;
            _hexViewControl.HexFont = cfg.Font;
            _hexViewControl.BackColor = cfg.BackColor;
            _hexViewControl.AddressColor = cfg.LineNumberColor;
            _hexViewControl.HexDataColor = cfg.HexDataColor;
            _hexViewControl.StringDataColor = cfg.StringDataColor;
            _hexViewControl.SeperatingLinesColor = cfg.SeperatingLinesColor;
            _hexViewControl.SelectinColor = cfg.SelectionBgColor;
            _hexViewControl.SelectinTextColor = cfg.SelectionTextColor;
            _hexViewControl.DisplaySpecialBytesAsSpace = cfg.DisplaySpecialBytesAsSpace;
        }

        public IEnumerable<HexControlHighlightRegion> GetHighlightsCategory(params int[] levels)
        {
            // Off the UI thread, SafeThreadFunction runs this same method with the same levels on
            // the UI thread, and its result is returned to the caller.
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction<int[], IEnumerable<HexControlHighlightRegion>>(GetHighlightsCategory, levels);
            }
            return _hexViewControl.GetHighlightsCategory(levels);
        }

        public IEnumerable<HexControlHighlightRegion> GetVisibleHighlightsCategory(params int[] levels)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction<int[], IEnumerable<HexControlHighlightRegion>>(GetVisibleHighlightsCategory, levels);
            }
            return _hexViewControl.GetVisibleHighlightsCategory(levels);
        }

        public void ClearHighlightsCategory(params int[] levels)
        {
            // Same pattern without a result: the call is re-issued through SafeThreadCall, and
            // this invocation returns without clearing anything itself.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(ClearHighlightsCategory, levels);
                return;
            }
            _hexViewControl.ClearHighlightsCategory(levels);
        }

        public void AddHighlightRegion(HexControlHighlightRegion region)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(AddHighlightRegion, region);
                return;
            }

            _hexViewControl.AddHighlightRegion(region);
        }

        public void AddHighlightRegionRange(IEnumerable<HexControlHighlightRegion> regions)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(AddHighlightRegionRange, regions);
                return;
            }

            _hexViewControl.AddHighlightRegionRange(regions);
        }

        /// <summary>
        /// Passes the offsets and levels straight to the control without the InvokeRequired check
        /// used by the other highlight members.
        /// </summary>
        public void RemoveHighlight(long [] offsets, params int[] levels)
        {
            _hexViewControl.RemoveHighlightsCategoryOffsets(offsets, levels);
        }

        public void SetContexMenuStrip(bool enabled)
        {
            // The menu is built once, on the first enable, and reused afterwards. Disabling only
            // detaches it from the control; it is disposed in Dispose.
            if (enabled && _contexMenuStrip == null)
            {
                _contexMenuStrip = new HexDataViewContextMenuStrip(WorkItem as HexDataDisplayerWorkItem);
            }

            _hexViewControl.ContextMenuStrip = enabled ? _contexMenuStrip : null;
        }

        /// <summary>
        /// Shows the popup at location first, then replaces its text and its whole link list with
        /// the given links.
        /// </summary>
        public void SetInfoFrame(Point location, String text, IEnumerable<Link> links)
        {
            _hexDataViewInfoFrame.Show(location, false);
            _hexDataViewInfoFrame.Text = text;
            // Cleared before adding, so links from a previous call do not remain.
            _hexDataViewInfoFrame.Links.Clear();

            foreach (Link link in links)
            {
                _hexDataViewInfoFrame.Links.Add(link);
            }
        }

        public void FocusOn(long offset)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(FocusOn, offset);
                return;
            }

            _hexViewControl.FocusOn(offset);
        }


        public void FocusControl()
        {
            if (!_hexViewControl.IsDisposed)
            {
                // Reading Handle creates the window handle if it does not exist yet.
                IntPtr handle = _hexViewControl.Handle;
                const int wmSetfocus = 0x0007;
                // SendMessage is synchronous, so the control has processed WM_SETFOCUS by the time
                // this returns; wParam and lParam are both 0.
                SendMessage(handle, wmSetfocus, 0, 0);
            }
        }

        public void UnfocusControl()
        {
            if (!_hexViewControl.IsDisposed)
            {
                IntPtr handle = _hexViewControl.Handle;
                const int wmKillfocus = 0x0008;
                // Same as FocusControl, but delivers WM_KILLFOCUS directly to the control's window
                // procedure.
                SendMessage(handle, wmKillfocus, 0, 0);
            }
        }

        public void Redraw()
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(Redraw);
                return;
            }
            // Invalidate only marks the control for repainting; the paint happens on a later pass
            // of the message loop.
            _hexViewControl.Invalidate();
        }

        /// <summary>
        /// The stream shown by the control; get and set go to the control without a thread check.
        /// </summary>
        public Stream Data
        {
            get { return _hexViewControl.Data; }
            set { _hexViewControl.Data = value; }
        }

        public long DataLength
        {
            get { return _hexViewControl.DataLength; }
        }

        public long Offset
        {
            get { return _hexViewControl.Offset; }
            set
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    // Off the UI thread, the setter re-enters itself on the UI thread through the
                    // lambda and returns.
                    WorkspaceManager.SafeThreadCall(() => { Offset = value; });
                    return;
                }
                _hexViewControl.Offset = value;
            }
        }

        public long SelectionOffset
        {
            get { return _hexViewControl.SelectionOffset; }
            set
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadCall(() => { SelectionOffset = value; });
                    return;
                }
                _hexViewControl.SelectionOffset = value;
            }
        }

        public long SelectionLength
        {
            get { return _hexViewControl.SelectionLength; }
            set
            {
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadCall(() => { SelectionLength = value; });
                    return;
                }
                _hexViewControl.SelectionLength = value;
            }
        }

        /// <summary>
        /// Offset and length of the part of the data currently on screen, read directly from the
        /// control.
        /// </summary>
        public long VisibleDataOffset
        {
            get { return _hexViewControl.VisibleDataOffset; }
        }

        public int VisibleDataLength
        {
            get { return _hexViewControl.VisibleDataLength; }
        }

        public bool FocusOnHex
        {
            get { return _hexViewControl.FocusOnHex; }
        }

        /// <summary>
        /// The same control property that SetConfiguration sets from DrawLineNumbers, so the next
        /// SetConfiguration call overwrites a value set here.
        /// </summary>
        public bool ShowLineNumbers
        {
            get { return _hexViewControl.DrawAddress; }
            set { _hexViewControl.DrawAddress = value; }
        }

        /// <summary>
        /// Likewise overwritten by the next SetConfiguration call, which copies DrawStringData.
        /// </summary>
        public bool ShowStringData
        {
            get { return _hexViewControl.DrawStringData; }
            set { _hexViewControl.DrawStringData = value; }
        }
    }
}
