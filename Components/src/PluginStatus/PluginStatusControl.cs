/*
 * Shows a plugin's name, version, author and signature status. Setting Plugin fills the labels,
 * then UpdateVerify picks a VerifyState from the plugin's runtime type and, for packaged plugins,
 * from SignedPlugin.VerifySignature. OnVerifyChanged turns that state into an icon, a status text
 * and panel colours. OnPanelPaint then draws the panel border in the ForeColor that UpdateColors
 * stored. In design mode the setter does none of this, so the designer never opens a package.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Logic.PluginVerify;
using Services;
using Services.Logger;
using Services.Trace;


namespace Components.PluginStatus
{
  public partial class PluginStatusControl : UserControl
  {
      public PluginStatusControl()
      {
          InitializeComponent();
          // Set after InitializeComponent, because the picture box exists only once the designer
          // code has run.
          picPluginIcon.Image = global::Components.Resources.plugin_32;

      }

      private PluginDefinition _plugin;
      public PluginDefinition Plugin
      {
          get { return _plugin; }
          set
          {
              // The value is stored even in design mode; only the UI refresh is skipped there.
              _plugin = value;
              if (!DesignMode)
              {
                  OnPluginChanged();
              }
          }
      }

      private VerifyState _verifyState;
      public VerifyState VerifyState
      {
          get { return _verifyState; }
          // Assigning this does not refresh the display. Callers must follow it with
          // OnVerifyChanged, as UpdateVerify does.
          protected set { _verifyState = value; }
      }

      private void OnVerifyChanged()
      {
          picVerifiedIcon.Image = ChooseVerifyImage(VerifyState);
          lblVerifiedStatus.Text = ChooseVerifyText(VerifyState);
          UpdateColors();
      }

      /// <summary>
      /// The panel's ForeColor doubles as the border colour read by OnPanelPaint. Any state without
      /// a case keeps the system control colours.
      /// </summary>
      private void UpdateColors()
      {
          var background = SystemColors.Control;
          var foreground = SystemColors.ControlText;

          switch (this.VerifyState)
          {
              case VerifyState.Verified:
                  background = Color.FromArgb(216, 247, 215);
                  foreground = Color.FromArgb(183, 224, 182);
                  break;

              case VerifyState.Signed:
                  background = Color.FromArgb(255, 254, 162);
                  foreground = Color.FromArgb(254, 224, 102);
                  break;

              case VerifyState.Internal:
                  background = Color.FromArgb(238, 243, 247);
                  foreground = Color.FromArgb(192, 209, 227);
                  break;

              case VerifyState.Development:
              // Development and Bad share the same red background and border.
              case VerifyState.Bad:
                  background = Color.FromArgb(255, 227, 226);
                  foreground = Color.FromArgb(249, 195, 195);
                  break;
          }



          panelVerified.BackColor = background;
          panelVerified.ForeColor = foreground;
          lblVerifiedStatus.BackColor = background;
          // The label text stays ControlText for every state; only its background follows the
          // panel, so the text stays readable on each tint.
          lblVerifiedStatus.ForeColor = SystemColors.ControlText;
      }

      /// <summary>
      /// A state with no case returns an empty string, which blanks the status label.
      /// </summary>
      private static string ChooseVerifyText(VerifyState state)
      {
          switch(state)
          {
              case VerifyState.Bad:
                  return ResourceService.GetString("ComponentsPluginStatusVerifyStateBad");
              case VerifyState.Development:
                  return ResourceService.GetString("ComponentsPluginStatusVerifyStateDevelopment");
              case VerifyState.Internal:
                  return ResourceService.GetString("ComponentsPluginStatusVerifyStateInternal");
              case VerifyState.Signed:
                  return ResourceService.GetString("ComponentsPluginStatusVerifyStateSigned");
              case VerifyState.Verified:
                  return ResourceService.GetString("ComponentsPluginStatusVerifyStateVerified");
              default:
                  return "";
          }
      }

      private static Image ChooseVerifyImage(VerifyState state)
      {
          switch (state)
          {
              case VerifyState.Signed:
                  return global::Components.Resources.plugin_signed;
              case VerifyState.Verified:
              // Verified and Internal share one icon but get different texts and colours.
              case VerifyState.Internal:
                  return global::Components.Resources.plugin_verified;
              case VerifyState.Development:
                  return global::Components.Resources.plugin_dev;
              case VerifyState.Bad:
                  return global::Components.Resources.plugin_bad;
              default:
                  // Null clears the status picture box for unknown states.
                  return null;

          }

      }

      
      private void OnPluginChanged()
      {
          // With a null plugin the labels and the old verify state stay as they were.
          if (Plugin == null)
              return;
          
          // The author's name is passed as a format argument to the localized "by" string.
          lblAuthorName.Text = ResourceService.GetString("ComponentsPluginStatusBy", Plugin.Author);
          lblVersionName.Text = Plugin.Version;
          lblPluginName.Text = Plugin.Name;

          UpdateVerify();

          
      }

    private void UpdateVerify()
    {
        // Plugins that are not user-defined count as internal, and their signature is not checked.
        if (!(Plugin is UserDefinedPluginDefinition))
        {
            VerifyState = VerifyState.Internal;
        }
        else
        {
          

            var p = (UserDefinedPluginDefinition) Plugin;
            // Test-defined plugins skip signature checking and are shown as Development.
            if (! (p is TestDefinedPluginDefinition))
            {
                // Any exception from opening or checking the package is traced, logged and shown
                // as Bad, so a missing or unreadable package still renders.
                try
                {
                    var sp = new SignedPlugin(p.PackagePath);
                    var verifyResult = sp.VerifySignature();

                    // Only VerifyResult.GoodSignature maps to Signed. BadSignature, FailedToVerify
                    // and any other result all show as Bad.
                    switch (verifyResult)
                    {
                        case VerifyResult.GoodSignature:
                            VerifyState = VerifyState.Signed;
                            break;
                        case VerifyResult.BadSignature:
                            VerifyState = VerifyState.Bad;
                            break;
                        case VerifyResult.FailedToVerify:
                            VerifyState = VerifyState.Bad;
                            break;
                        default:
                            VerifyState = VerifyState.Bad;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    TraceService.Trace(global::Services.Trace.TraceLevel.Error,
                                       string.Format("Couldn't verify plugin {0}", p.Name));
                    TraceService.Trace(global::Services.Trace.TraceLevel.Error, string.Format("{0}: {1}", ex.GetType().Name, ex.Message));
                    ServiceLog.Error(ex);
                    VerifyState = VerifyState.Bad;
                    
                }
            } else
            {
                VerifyState = VerifyState.Development;
            }
        }

        // Runs on every branch, so the icon, text and colours always match the state just set.
        OnVerifyChanged();
    }

     

      /// <summary>
      /// Wired to Load by the designer; it does nothing.
      /// </summary>
      private void PluginStatusControl_Load(object sender, EventArgs e)
      {

      }

      private void OnPanelPaint(object sender, PaintEventArgs e)
      {
          // A 2-pixel pen is centred on the rectangle edge, so insetting by 1 keeps the line
          // inside the area. For a full 365x24 repaint, the rectangle is at (1,1) with size
          // 363x22.
          e.Graphics.DrawRectangle(new Pen(panelVerified.ForeColor, 2),
                                   e.ClipRectangle.Left + 1,
                                   e.ClipRectangle.Top + 1,
                                   e.ClipRectangle.Width - 2,
                                   e.ClipRectangle.Height - 2);
      }

  


  }
}
