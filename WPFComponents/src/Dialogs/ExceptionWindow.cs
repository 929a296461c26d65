/*
 * Shows an exception's full text in an error window, or a fixed message when the exception is
 * null.
 */
using System;

namespace WPFComponents.Dialogs
{
  class ExceptionWindow : ErrorWindow
  {
    public ExceptionWindow(Exception e, string title, bool mustTerminate)
      : base(title, (e != null) ? e.ToString() : "Unknown error occurred. Can't get exception string", mustTerminate)
    {
    }
  }
}
