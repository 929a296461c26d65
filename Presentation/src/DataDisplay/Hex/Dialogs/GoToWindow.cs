/*
 * Windows Forms dialog that reads an offset typed in decimal or hex and turns it into an absolute
 * target measured from the beginning, the current offset or the end of data of the given length.
 * Go only flags the request; the FormClosing handler parses and range-checks the text, then either
 * sets DialogResult.OK and the target or shows a warning and cancels the close. Static fields
 * carry the last accepted base, origin and text across instances and seed each new dialog.
 * Switching the base radio buttons rewrites the text in the other base.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Components.AutoStrings;
using Common.Resources;
using Services.Logger;
using Services.Messages;

namespace Presentation.DataDisplay.Hex.Dialogs
{
  /// <summary>
  /// Implementation of dialog GoTo :
  /// allow user to enter an offset user-friendly mode (hex, decimal)
  /// and convert it in decimal.
  ///
  /// Use :
  /// - no need to give static parameters to keep
  /// default user choice because storage is launched here.
  /// - use dialog result (ok / cancel) after ShowWindow()/ShowModal() call
  /// </summary>
  internal class GoToWindow : AutoStringsForm
  {
    //
    // Static copies to keep user last choice.
    // I don't wan't to store/restore user choice in storage many times used.
    //
    private static string _lastOffset;
    public enum InputType
    {
      Dec,
      Hex
    }

    /// <summary>
    /// Shared by all instances and updated only by SetLastOptions after an accepted Go.
    /// </summary>
    private static InputType _lastInputType = InputType.Hex;

    public enum SearchType
    {
      Beginning,
      Current,
      End
    }

    private static SearchType _lastSearch = SearchType.Current;

    /// <summary>
    /// Offset the dialog was opened at; it is the origin for the Current choice and the default
    /// text.
    /// </summary>
    private readonly long _currenOffset;
    private readonly long _length;
    private long _offset;
    /// <summary>
    /// Set by Go so that FormClosing validates only that close; Cancel and the window's close box
    /// leave it false and skip parsing.
    /// </summary>
    private bool _goTo;

    private IContainer components;
    private GroupBox groupBoxOffset;
    private RadioButton radioButtonHex;
    private RadioButton radioButtonDec;
    private TextBox textBoxOffset;
    private GroupBox groupBoxFrom;
    private RadioButton radioButtonBeginning;
    private RadioButton radioButtonEnd;
    private RadioButton radioButtonCurrent;
    private Button buttonGo;
    private Button buttonCancel;

    public GoToWindow(long currentOffset, long length)
    {
      _currenOffset = currentOffset;
      _length = length;

      InitializeComponent();

      string defaultValue;

      // Checking Hex here fires OnRadioButtonTypeCheckedChanged while the text box is still empty,
      // so nothing is converted; the text is filled in afterwards.
      if (_lastInputType == InputType.Hex)
      {
        radioButtonHex.Checked = true;
        // X8 pads to at least eight hex digits, e.g. 4096 becomes 00001000.
        defaultValue = currentOffset.ToString("X8");
      }
      else
      {
        radioButtonDec.Checked = true;
        defaultValue = currentOffset.ToString();
      }

      switch (_lastSearch)
      {
        case SearchType.Beginning:
          radioButtonBeginning.Checked = true;
          break;
        case SearchType.Current:
          radioButtonCurrent.Checked = true;
          break;
        case SearchType.End:
          radioButtonEnd.Checked = true;
          break;
      }
      // A remembered text wins over the current offset and is shown as typed, in the base it was
      // last accepted in.
      textBoxOffset.Text = _lastOffset != null ? _lastOffset : defaultValue;
    }

    /// <summary>
    /// DialogResult is not set here; FormClosing sets OK only when the text passes validation.
    /// </summary>
    private void buttonGo_Click(object sender, EventArgs e)
    {
      _goTo = true;
      Close();
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void HexViewWindowGoTo_FormClosing(object sender, FormClosingEventArgs e)
    {
      #region converting to long

      if (_goTo)
      {
        //
        // no close event, only Go To must be executed
        //
        _goTo = false;

        if (textBoxOffset.Text.Length > 0)
        {
          string offsetText = textBoxOffset.Text;

          // The 0x prefix is removed only in hex mode and only in lower case; a trailing L or l is
          // removed in both modes, e.g. 0x1AL becomes 1A.
          if (radioButtonHex.Checked)
          {
            //
            // Remove 0x introduction if present
            //
            if (offsetText.StartsWith("0x"))
              offsetText = offsetText.Substring(2, offsetText.Length - 2);
          }

          //
          // Remove trailing L if present
          //
          if (
              offsetText.Length > 0 &&
                  String.Compare(offsetText.Substring(offsetText.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0
              )
            offsetText = offsetText.Substring(0, offsetText.Length - 1);

          long lOffset;
          string sign = offsetText.Length > 0 ? offsetText.Substring(0, 1) : string.Empty;
          // The sign is stripped and applied after parsing because NumberStyles.HexNumber accepts
          // no sign; e.g. -20 parses as 20 and is negated to -20.
          if (sign == "-" || sign == "+")
          {
            offsetText = offsetText.Substring(1);
          }
          bool negativeOffset = (sign == "-");

          //
          // Convert offset : hex or dec
          //
          bool isValid = radioButtonDec.Checked
                           ? long.TryParse(offsetText, out lOffset)
                           : long.TryParse(offsetText, NumberStyles.HexNumber, null, out lOffset);

          if (negativeOffset)
          {
            lOffset = -lOffset;
          }

          // Negative values are accepted only relative to the current offset; every range check
          // allows the length itself as a target.
          if (isValid && ((lOffset >= 0) || (radioButtonCurrent.Checked)))
          {
            //
            // From offset ?
            //
            if (radioButtonBeginning.Checked)
            {
              if (lOffset <= _length)
              {
                _offset = lOffset;

                DialogResult = DialogResult.OK;

                SetLastOptions();
                return;
              }
            }
            else if (radioButtonCurrent.Checked)
            {
              // Example: current 100 and -20 give target 80, accepted only while it lies between 0
              // and the length.
              if ((_currenOffset + lOffset <= _length) && (_currenOffset + lOffset >= 0))
              {
                _offset = _currenOffset + lOffset;

                DialogResult = DialogResult.OK;

                SetLastOptions();
                return;
              }
            }
            else if (lOffset <= _length)
            {
              // From the end the value counts backwards, e.g. length 1000 and 10 give target 990.
              _offset = _length - lOffset;

              DialogResult = DialogResult.OK;

              SetLastOptions();
              return;
            }
          }
          // Reached for unparsable text or an out-of-range target; cancelling the close keeps the
          // dialog open so the text can be corrected.
          MessageService.Show(
              ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToErrorInvalidOffset"), ResourceService.GetString("GlobalWarning"), MessageInput.OK, MessageType.Warning);
          e.Cancel = true;
        }
      }

      #endregion
    }

    private void OnRadioButtonTypeCheckedChanged(object sender, EventArgs e)
    {
      // CheckedChanged also fires for the button losing its check; returning then makes the
      // conversion run once per switch.
      if (((RadioButton)sender).Checked == false)
      {
        return;
      }

      if (radioButtonHex.Checked)
      {
        //
        // convert Dec >>> Hex
        //
        long newOffset;
        bool isValid = long.TryParse(textBoxOffset.Text, out newOffset);
        if (isValid)
        {
          // E.g. 255 becomes 000000FF; text that does not parse as decimal is left untouched.
          textBoxOffset.Text = newOffset.ToString("X8");
        }
      }
      else
      {
        //
        // convert Hex >>> Dec
        //

        //
        // Remove 0x introduction if present
        //
        string sCurentOffset = textBoxOffset.Text;
        if (sCurentOffset.StartsWith("0x"))
          sCurentOffset = sCurentOffset.Substring(2, sCurentOffset.Length - 2);

        //
        // Remove trailing L if present
        //
        if (sCurentOffset.Length > 0 &&
            String.Compare(sCurentOffset.Substring(sCurentOffset.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0)
          sCurentOffset = sCurentOffset.Substring(0, sCurentOffset.Length - 1);

        long newOffset;
        // E.g. 0x1FL becomes 31; text that does not parse as hex is left untouched.
        bool isValid = long.TryParse(sCurentOffset, NumberStyles.HexNumber, null, out newOffset);
        if (isValid)
        {
          textBoxOffset.Text = newOffset.ToString();
        }
      }
    }

    #region Methods

    /// <summary>
    /// Store last user choice for input type : hex or dec and search type.
    /// </summary>
    private void SetLastOptions()
    {
      if (radioButtonDec.Checked)
      {
        _lastInputType = InputType.Dec;
      }
      else if (radioButtonHex.Checked)
      {
        _lastInputType = InputType.Hex;
      }

      if (radioButtonBeginning.Checked)
      {
        _lastSearch = SearchType.Beginning;
      }
      else if (radioButtonCurrent.Checked)
      {
        _lastSearch = SearchType.Current;
      }
      else if (radioButtonEnd.Checked)
      {
        _lastSearch = SearchType.End;
      }

      // The raw text is stored, not the parsed number, so it reopens in the base it was accepted
      // in.
      _lastOffset = textBoxOffset.Text;
    }

    public long Value
    {
      get
      {
        // Displacement from the opening offset, e.g. target 80 from current 100 gives -20.
        return (_offset - _currenOffset);
      }
    }

    public long NewOffset
    {
      get
      {
        return _offset;
      }
    }

    /// <summary>
    /// This and the next two properties read the shared static fields, so they report the last
    /// accepted choice of any instance, not necessarily this dialog's if it was cancelled.
    /// </summary>
    public string JumpOffset
    {
      get
      {
        return _lastOffset;
      }
    }

    public SearchType SelectedSearchType
    {
      get
      {
        return _lastSearch;
      }
    }

    public InputType SelectedInputType
    {
      get
      {
        return _lastInputType;
      }
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Go and Cancel are also the form's Accept and Cancel buttons, so Enter and Escape trigger
    /// them; MaxLength 10 caps typed input at ten characters.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBoxOffset = new System.Windows.Forms.GroupBox();
      this.radioButtonHex = new System.Windows.Forms.RadioButton();
      this.radioButtonDec = new System.Windows.Forms.RadioButton();
      this.textBoxOffset = new System.Windows.Forms.TextBox();
      this.groupBoxFrom = new System.Windows.Forms.GroupBox();
      this.radioButtonEnd = new System.Windows.Forms.RadioButton();
      this.radioButtonCurrent = new System.Windows.Forms.RadioButton();
      this.radioButtonBeginning = new System.Windows.Forms.RadioButton();
      this.buttonGo = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.groupBoxOffset.SuspendLayout();
      this.groupBoxFrom.SuspendLayout();
      this.SuspendLayout();
      //
      // groupBoxOffset
      //
      this.groupBoxOffset.Controls.Add(this.radioButtonHex);
      this.groupBoxOffset.Controls.Add(this.radioButtonDec);
      this.groupBoxOffset.Controls.Add(this.textBoxOffset);
      this.groupBoxOffset.Location = new System.Drawing.Point(8, 11);
      this.groupBoxOffset.Name = "groupBoxOffset";
      this.groupBoxOffset.Size = new System.Drawing.Size(203, 69);
      this.groupBoxOffset.TabIndex = 0;
      this.groupBoxOffset.TabStop = false;
      this.groupBoxOffset.Text = Common.Resources.ResourceService.GetString("GlobalOffset");
      //
      // radioButtonHex
      //
      this.radioButtonHex.AutoSize = true;
      this.radioButtonHex.Location = new System.Drawing.Point(120, 46);
      this.radioButtonHex.Name = "radioButtonHex";
      this.radioButtonHex.Size = new System.Drawing.Size(44, 17);
      this.radioButtonHex.TabIndex = 2;
      this.radioButtonHex.TabStop = true;
      this.radioButtonHex.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetHex");
      this.radioButtonHex.UseVisualStyleBackColor = true;
      this.radioButtonHex.CheckedChanged += new System.EventHandler(this.OnRadioButtonTypeCheckedChanged);
      //
      // radioButtonDec
      //
      this.radioButtonDec.AutoSize = true;
      this.radioButtonDec.Checked = true;
      this.radioButtonDec.Location = new System.Drawing.Point(7, 46);
      this.radioButtonDec.Name = "radioButtonDec";
      this.radioButtonDec.Size = new System.Drawing.Size(63, 17);
      this.radioButtonDec.TabIndex = 1;
      this.radioButtonDec.TabStop = true;
      this.radioButtonDec.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetDecimal");
      this.radioButtonDec.UseVisualStyleBackColor = true;
      this.radioButtonDec.CheckedChanged += new System.EventHandler(this.OnRadioButtonTypeCheckedChanged);
      //
      // textBoxOffset
      //
      this.textBoxOffset.Location = new System.Drawing.Point(7, 20);
      this.textBoxOffset.MaxLength = 10;
      this.textBoxOffset.Name = "textBoxOffset";
      this.textBoxOffset.Size = new System.Drawing.Size(190, 20);
      this.textBoxOffset.TabIndex = 0;
      //
      // groupBoxFrom
      //
      this.groupBoxFrom.Controls.Add(this.radioButtonEnd);
      this.groupBoxFrom.Controls.Add(this.radioButtonCurrent);
      this.groupBoxFrom.Controls.Add(this.radioButtonBeginning);
      this.groupBoxFrom.Location = new System.Drawing.Point(217, 11);
      this.groupBoxFrom.Name = "groupBoxFrom";
      this.groupBoxFrom.Size = new System.Drawing.Size(220, 100);
      this.groupBoxFrom.TabIndex = 1;
      this.groupBoxFrom.TabStop = false;
      this.groupBoxFrom.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFrom");
      //
      // radioButtonEnd
      //
      this.radioButtonEnd.AutoSize = true;
      this.radioButtonEnd.Location = new System.Drawing.Point(8, 73);
      this.radioButtonEnd.Name = "radioButtonEnd";
      this.radioButtonEnd.Size = new System.Drawing.Size(72, 17);
      this.radioButtonEnd.TabIndex = 5;
      this.radioButtonEnd.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromEnd");
      this.radioButtonEnd.UseVisualStyleBackColor = true;
      //
      // radioButtonCurrent
      //
      this.radioButtonCurrent.AutoSize = true;
      this.radioButtonCurrent.Checked = true;
      this.radioButtonCurrent.Location = new System.Drawing.Point(8, 46);
      this.radioButtonCurrent.Name = "radioButtonCurrent";
      this.radioButtonCurrent.Size = new System.Drawing.Size(98, 17);
      this.radioButtonCurrent.TabIndex = 4;
      this.radioButtonCurrent.TabStop = true;
      this.radioButtonCurrent.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromCurrent");
      this.radioButtonCurrent.UseVisualStyleBackColor = true;
      //
      // radioButtonBeginning
      //
      this.radioButtonBeginning.AutoSize = true;
      this.radioButtonBeginning.Location = new System.Drawing.Point(8, 19);
      this.radioButtonBeginning.Name = "radioButtonBeginning";
      this.radioButtonBeginning.Size = new System.Drawing.Size(100, 17);
      this.radioButtonBeginning.TabIndex = 3;
      this.radioButtonBeginning.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromBegin");
      this.radioButtonBeginning.UseVisualStyleBackColor = true;
      //
      // buttonGo
      //
      this.buttonGo.Location = new System.Drawing.Point(8, 88);
      this.buttonGo.Name = "buttonGo";
      this.buttonGo.Size = new System.Drawing.Size(94, 23);
      this.buttonGo.TabIndex = 2;
      this.buttonGo.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetGo");
      this.buttonGo.UseVisualStyleBackColor = true;
      this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
      //
      // buttonCancel
      //
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(120, 88);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(91, 23);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.Text = Common.Resources.ResourceService.GetString("GlobalCancel");
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      //
      // GotoWindow
      //
      this.AcceptButton = this.buttonGo;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(446, 120);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonGo);
      this.Controls.Add(this.groupBoxFrom);
      this.Controls.Add(this.groupBoxOffset);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GoToWindow";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToTitle");
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HexViewWindowGoTo_FormClosing);
      this.groupBoxOffset.ResumeLayout(false);
      this.groupBoxOffset.PerformLayout();
      this.groupBoxFrom.ResumeLayout(false);
      this.groupBoxFrom.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
