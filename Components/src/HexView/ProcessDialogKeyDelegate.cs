using System.Windows.Forms;

namespace Components.HexView {
    /// <summary>
    /// delegate to handle keypress and handle accelerator combination
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="keyData"></param>
    public delegate void ProcessDialogKeyDelegate(object sender, Keys keyData);
}
