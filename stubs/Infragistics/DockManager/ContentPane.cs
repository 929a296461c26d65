// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DockManager.Events;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// A pane with a header and content. Closing it (the Close command, bound to Ctrl+F4) hides
    /// the pane and raises <see cref="Closed"/>.
    /// </summary>
    public class ContentPane : HeaderedContentControl
    {
        public ContentPane()
        {
            SaveInLayout = true;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => Close()));
            InputBindings.Add(new KeyBinding(ApplicationCommands.Close, Key.F4, ModifierKeys.Control));
        }

        /// <summary>
        /// Whether <see cref="XamDockManager.SaveLayout"/> writes this pane's state; a named pane
        /// only is written.
        /// </summary>
        public bool SaveInLayout { get; set; }

        public event EventHandler<PaneClosedEventArgs> Closed;

        private void Close()
        {
            Visibility = Visibility.Collapsed;

            var handler = Closed;
            if (handler != null)
                handler(this, new PaneClosedEventArgs());
        }
    }
}
