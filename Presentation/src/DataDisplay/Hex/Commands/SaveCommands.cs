/*
 * Commands that ask the user for a target file and write the hex view's data there. The base class
 * takes a suggested file name from the title of the view content two levels up and replaces
 * characters that file names cannot hold. It then shows one shared save dialog and passes the
 * chosen path to the subclass's SaveInternal. Save failures are traced and logged rather than
 * thrown to the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Services.Logger;
using Services.Trace;
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;
using Utils.Streams;

namespace Presentation.DataDisplay.Hex.Commands
{
  internal abstract class SaveCommandBase : ICommand
  {
    /// <summary>
    /// Static, so one dialog instance is shared by every save command.
    /// </summary>
    private static readonly FileDialog _dlg = new SaveFileDialog();
    protected HexDataViewController HexDataViewController { get; private set; }

    protected abstract void SaveInternal(String path);
    protected SaveCommandBase(HexDataViewController controller)
    {
      HexDataViewController = controller;
    }

    public void Run()
    {
      String customFileName = String.Empty;
      IWorkItem iWorkItem = HexDataViewController.ViewContent.WorkItem;
      // If the chain is not IViewContent at either level, the suggested name stays empty.
      if (iWorkItem is IViewContent)
      {
        iWorkItem = ((IViewContent) iWorkItem).WorkItem;
        if (iWorkItem is IViewContent)
          customFileName = GetCustomFileName(((IViewContent) iWorkItem).Title);
      }

      // For example, a title "a/b:c" becomes "a_b_c" before it is offered in the dialog.
      foreach (Char c in Path.GetInvalidFileNameChars())
        customFileName = customFileName.Replace(c, '_');

      _dlg.FileName = customFileName;

      if (_dlg.ShowDialog() == DialogResult.OK)
      {
        try
        {
          SaveInternal(_dlg.FileName);
        }
        catch (Exception exc)
        {
          TraceService.Trace(TraceLevel.Error, String.Format("An error occured while trying to save hex data to {0} : {1}", customFileName, exc.Message));
          ServiceLog.Error(exc);
        }
      }
    }

    protected virtual String GetCustomFileName(String name)
    {
      return name;
    }
  }

  internal class SaveAllCommand : SaveCommandBase
  {
    public SaveAllCommand(HexDataViewController controller) : base(controller) { }

    protected override void SaveInternal(String path)
    {
      StreamUtil.SaveStreamData(HexDataViewController.Data, path);
    }
  }
}
