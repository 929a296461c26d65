/*
 * Hosts the WinForms hex drawing control inside WPF content and links that control with its
 * controller and with the application configuration. Initialize loads configuration through the
 * controller, wires the control's data, offset, selection, visible-data and highlight events to
 * controller handlers, and subscribes to configuration updates; Dispose removes the same handlers.
 * Several members first check WorkspaceManager.InvokeRequired and, when called off the UI thread,
 * hand themselves to WorkspaceManager and return, so those calls reach the control on the thread
 * that owns it. The class also manages a lazily created context menu and an info popup frame that
 * lists links.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Common.Resources;
using Components.HexView;
using Components.LinksPopup;
using Components.PopupWindow;
using Logic.Services.ApplicationConfiguration;
using Services.Configuration;
using Utils.Collections;
using WPFComponents.Core;
using WPFComponents.Utils;
using WPFComponents.Workspace;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WPFComponents.DataDisplay.Hex.HexView
{
  internal class HexDataViewContent : AbstractViewContent<HexDataViewController>
  {
    #region Fields

    private readonly WindowsFormsHost _windowsFormsHost;
    private readonly HexViewControl _hexViewControl;
    private readonly HexDataViewInfoFrame _hexDataViewInfoFrame;
    /// <summary>
    /// Created the first time the menu is enabled in SetContexMenuStrip and kept afterwards, so it
    /// can still be null at Dispose.
    /// </summary>
    private HexDataViewContextMenuStrip _contexMenuStrip;
    #endregion
    #region DLLIMPORT
    /// <summary>
    /// P/Invoke declaration of SendMessage, used by FocusControl and UnfocusControl to deliver
    /// focus messages straight to the control's window handle.
    /// </summary>
    [DllImport("User32.dll", CharSet = CharSet.Auto)]
    public static extern uint SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
    #endregion
    #region Constructor

    public HexDataViewContent()
    {
      Title = ResourceService.GetString("ClientDataDisplayHexDataDisplayHexView");

      // Docking to Fill makes the control take up the whole area of its host.
      _hexViewControl = new HexViewControl
                          {
                            Dock = DockStyle.Fill,
                            DrawVerticalScroll = true,
                            HighlightEventDelay = 600
                          };
      _hexDataViewInfoFrame = new HexDataViewInfoFrame(this);

      // The WPF content is the host rather than the control itself; the control is reached only as
      // the host's Child.
      _windowsFormsHost = new WindowsFormsHost { Child = _hexViewControl };
      Content = _windowsFormsHost;
    }

    #endregion

    #region Events
    /// <summary>
    /// Forwards the keys that the control reports through ProcessDialogKeyEvent to the controller's
    /// shortcut handling.
    /// </summary>
    private void HexViewControlProcessDialogKeyEvent(object sender, Keys keyData)
    {
      Controller.ProcessShortcutKeys(keyData);
    }

    #endregion

    #region Functions


    public override void Initialize()
    {
      // Configuration is loaded before any control event is wired, and it is loaded again on each
      // configuration update through OnConfigurationUpdate.
      Controller.LoadConfiguration();

      _hexViewControl.ProcessDialogKeyEvent += HexViewControlProcessDialogKeyEvent;

      // These handlers are bound to the Controller instance current at this point; Dispose
      // detaches them only while Controller still returns that same instance, because delegate
      // removal matches both target and method.
      _hexViewControl.DataChanged += Controller.OnDataChanged;
      _hexViewControl.OffsetChanged += Controller.OnOffsetChanged;
      _hexViewControl.SelectionChanged += Controller.OnSelectionChanged;
      _hexViewControl.VisibleDataChanged += Controller.OnVisibleDataChanged;
      _hexViewControl.ActiveHighlightsChanged += Controller.OnActiveHighlightsChanged;
      ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;
      base.Initialize();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Dispose the object
        _windowsFormsHost.Dispose();
        _windowsFormsHost.DisposeWindowsFormsHost();

        // Each subscription made in Initialize is undone here, including ConfigurationUpdated
        // below; leaving that one attached would let the service keep a reference to this instance
        // after disposal.
        _hexViewControl.ProcessDialogKeyEvent -= HexViewControlProcessDialogKeyEvent;

        _hexViewControl.DataChanged -= Controller.OnDataChanged;
        _hexViewControl.OffsetChanged -= Controller.OnOffsetChanged;
        _hexViewControl.SelectionChanged -= Controller.OnSelectionChanged;
        _hexViewControl.VisibleDataChanged -= Controller.OnVisibleDataChanged;
        _hexViewControl.ActiveHighlightsChanged -= Controller.OnActiveHighlightsChanged;

        _hexViewControl.Dispose();
        ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
        _hexDataViewInfoFrame.Dispose();
        // Null when the menu was never enabled.
        if (_contexMenuStrip != null)
          _contexMenuStrip.Dispose();

      }

      base.Dispose(disposing);
    }

    public override void OnSelected()
    {

    }

    public override void OnDeselected()
    {

    }

    public void ShowInfoFrame()
    {
      // The frame is shown only while its Clip flag is set and it holds at least one link; with no
      // links the call does nothing.
      if (_hexDataViewInfoFrame.Clip && _hexDataViewInfoFrame.Links.Count > 0)
      {
        _hexDataViewInfoFrame.Show(Point.Empty, true);
      }
    }

    public void HideInfoFrame(bool force)
    {
      // Both paths hide with Clip; force adds Cursor, and otherwise Window is used instead.
      if (force)
        _hexDataViewInfoFrame.Hide(PopupWindowHideTypes.Clip | PopupWindowHideTypes.Cursor);
      else
        _hexDataViewInfoFrame.Hide(PopupWindowHideTypes.Clip | PopupWindowHideTypes.Window);
    }

    /// <summary>
    /// Any configuration update reloads the settings through the controller and then repaints
    /// through Redraw, which does its own thread marshalling.
    /// </summary>
    void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
    {
      Controller.LoadConfiguration();
      Redraw();
    }

    /// <summary>
    /// Copies the section's values onto the control one to one, with DrawLineNumbers mapped to
    /// DrawAddress and LineNumberColor to AddressColor; the marker colors, file-chunk colors and
    /// KnownModels are not applied here.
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
      // Off the UI thread this re-enters the same method on that thread through SafeThreadFunction
      // and returns its result; on the UI thread the check is false and the control is queried
      // directly.
      if (WorkspaceManager.InvokeRequired)
        return WorkspaceManager.SafeThreadFunction<int[], IEnumerable<HexControlHighlightRegion>>(GetHighlightsCategory, levels);
      return _hexViewControl.GetHighlightsCategory(levels);
    }

    public IEnumerable<HexControlHighlightRegion> GetVisibleHighlightsCategory(params int[] levels)
    {
      if (WorkspaceManager.InvokeRequired)
        return WorkspaceManager.SafeThreadFunction<int[], IEnumerable<HexControlHighlightRegion>>(GetVisibleHighlightsCategory, levels);
      return _hexViewControl.GetVisibleHighlightsCategory(levels);
    }

    /// <summary>
    /// Same pattern without a result: the off-thread call passes itself to SafeThreadCall and
    /// returns, and the repeated call on the UI thread does the work.
    /// </summary>
    public void ClearHighlightsCategory(params int[] levels)
    {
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
    /// Passes the offsets and levels to the control unchanged, on the calling thread.
    /// </summary>
    public void RemoveHighlight(long[] offsets, params int[] levels)
    {
      _hexViewControl.RemoveHighlightsCategoryOffsets(offsets, levels);
    }

    public void SetContexMenuStrip(bool enabled)
    {
      // Creates the menu only once; WorkItem is cast with as, so a work item of another type gives
      // null and the menu is built with no items.
      if (enabled && _contexMenuStrip == null)
        _contexMenuStrip = new HexDataViewContextMenuStrip(WorkItem as HexDataDisplayerWorkItem);

      // Disabling only detaches the menu from the control; the instance is kept for later reuse
      // and disposed in Dispose.
      _hexViewControl.ContextMenuStrip = enabled ? _contexMenuStrip : null;
    }

    public void SetInfoFrame(Point location, string text, IEnumerable<Link> links)
    {
      // The frame is shown first and then its text and links are replaced; links must not be null,
      // because foreach over null throws a NullReferenceException.
      _hexDataViewInfoFrame.Show(location, false);
      _hexDataViewInfoFrame.Text = text;
      _hexDataViewInfoFrame.Links.Clear();
      foreach (Link link in links)
        _hexDataViewInfoFrame.Links.Add(link);
    }
    #endregion

    #region Public Method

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
        // Reading Handle creates the window handle if it does not exist yet; the IsDisposed check
        // keeps this from touching a disposed control.
        IntPtr handle = _hexViewControl.Handle;
        SendMessage(handle, 0x7, 0, 0);  //WM_SETFOCUS
      }
    }
    public void UnfocusControl()
    {
      if (!_hexViewControl.IsDisposed)
      {
        IntPtr handle = _hexViewControl.Handle;
        SendMessage(handle, 0x8, 0, 0);  //WM_KILLFOCUS
      }
    }
    public void Redraw()
    {
      if (WorkspaceManager.InvokeRequired)
      {
        WorkspaceManager.SafeThreadCall(Redraw);
        return;
      }
      // Invalidate only marks the control for repainting; the drawing itself happens later in the
      // control's paint cycle.
      _hexViewControl.Invalidate();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Data and the display toggles below pass straight through to the control on the calling
    /// thread.
    /// </summary>
    public System.IO.Stream Data
    {
      get
      {
        return _hexViewControl.Data;
      }
      set
      {
        _hexViewControl.Data = value;
      }
    }

    public long DataLength
    {
      get
      {
        return _hexViewControl.DataLength;
      }
    }

    public long Offset
    {
      get
      {
        return _hexViewControl.Offset;
      }
      set
      {
        if (WorkspaceManager.InvokeRequired)
        {
          // The lambda captures value and runs this setter again on the UI thread, where the check
          // is false and the control is updated.
          WorkspaceManager.SafeThreadCall(() => Offset = value);
          return;
        }
        _hexViewControl.Offset = value;
      }
    }

    public long SelectionOffset
    {
      get
      {
        return _hexViewControl.SelectionOffset;
      }
      set
      {
        if (WorkspaceManager.InvokeRequired)
        {
          WorkspaceManager.SafeThreadCall(() => SelectionOffset = value);
          return;
        }
        _hexViewControl.SelectionOffset = value;
      }
    }

    public long SelectionLength
    {
      get
      {
        return _hexViewControl.SelectionLength;
      }
      set
      {
        if (WorkspaceManager.InvokeRequired)
        {
          WorkspaceManager.SafeThreadCall(() => SelectionLength = value);
          return;
        }
        _hexViewControl.SelectionLength = value;
      }
    }

    public long VisibleDataOffset
    {
      get
      {
        return _hexViewControl.VisibleDataOffset;
      }
    }

    public int VisibleDataLength
    {
      get
      {
        return _hexViewControl.VisibleDataLength;
      }
    }

    public bool FocusOnHex
    {
      get
      {
        return _hexViewControl.FocusOnHex;
      }
    }

    /// <summary>
    /// Writes the same control flag as DrawLineNumbers in SetConfiguration, so whichever of the two
    /// is written last wins.
    /// </summary>
    public bool ShowLineNumbers
    {
      get
      {
        return _hexViewControl.DrawAddress;
      }
      set
      {
        _hexViewControl.DrawAddress = value;
      }
    }

    public bool ShowStringData
    {
      get
      {
        return _hexViewControl.DrawStringData;
      }
      set
      {
        _hexViewControl.DrawStringData = value;
      }
    }

    #endregion

  }
}
