using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace WPFComponents.Commands
{
    /// <summary>
    /// an alternative to relaycommand which automatically commands can be executed on the dispatcher thread whilst canexecute can be called on any other thread
    /// </summary>
    public class DispatcherCommand : MenuCommand
    {
        #region Members

        /// <summary>
        /// The dispatcher and thread id are captured from the constructing thread, so the command
        /// must be created on the UI thread it is meant to update.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;
        private readonly int _threadId;

        #endregion

        #region Constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public DispatcherCommand() : this(null, null)
        {
        }

        /// <summary>
        /// standard constructor
        /// </summary>
        /// <param name="header">header text</param>
        /// <param name="imageSource">image to display on the menu item</param>
        public DispatcherCommand(string header, Uri imageSource) : this(header, imageSource, null)
        {
        }

        /// <summary>
        /// constructor which effectively wraps a method in an ICommand so it might exist on a button or a menu item
        /// </summary>
        /// <param name="header">the text for the command item on a menu</param>
        /// <param name="execute">the method to execute</param>
        /// <param name="imageSource">is a resource to an icon for the menu item</param>
        public DispatcherCommand(string header, Uri imageSource, Action<object> execute) : this(header, imageSource, execute, null)
        {
        }

        /// <summary>
        /// constructor which effectively wraps a method in an ICommand so it might exist on a button or a menu item
        /// </summary>
        /// <param name="header">the text for the command item on a menu</param>
        /// <param name="execute">the method to execute</param>
        /// <param name="canExecute">the method to call to determine if the command can execute or not</param>
        /// <param name="imageSource">is a resource to an icon for the menu item</param>
        public DispatcherCommand(string header, Uri imageSource, Action<object> execute, Predicate<object> canExecute) : base(header, imageSource, execute, canExecute)
        {
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        #endregion Members

        #region ICommand

        /// <summary>
        /// when raiseCanExecuteChanged is called marshall it off to the gui thread
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            // A call from any thread other than the constructing thread is re-posted through
            // BeginInvoke and returns at once, so on those threads the event is raised later, not
            // before this method returns.
            if (_threadId != Thread.CurrentThread.ManagedThreadId)
            {
                // Update the GUI 
                _dispatcher.BeginInvoke(new Action(RaiseCanExecuteChanged), null);
                return;
            }
            // Reached only on the constructing thread, either from a direct call or from the
            // re-posted call.
            base.RaiseCanExecuteChanged();
        }

        #endregion //ICommand
    }
}
