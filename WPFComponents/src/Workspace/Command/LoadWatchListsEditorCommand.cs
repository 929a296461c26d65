/*
 * Opens the watch-list editor as a modal window bound to a fresh view model. The view model's
 * CloseEvent closes the window, and every close, from either side, passes through OnClosing, which
 * asks for confirmation when there are unsaved changes and then unsubscribes and disposes the view
 * model.
 */
using System.ComponentModel;
using WPFComponents.Core;
using WPFComponents.Workspace;
using WPFComponents.WatchList.ViewModels;
using WPFComponents.WatchList.Views;
using ICommand = WPFComponents.Core.ICommand;
using Services.Messages;

namespace WPFComponents.Workspace.Command
{
    public class LoadWatchListsEditorCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// Both fields are replaced on each Run and only serve the handlers of the window currently
        /// shown.
        /// </summary>
        WatchListEditorView _watchListEditor;
        WatchListEditorViewModel _watchListEditorViewModel;

        #endregion

        #region Methods

        public void Run()
        {
            _watchListEditorViewModel = new WatchListEditorViewModel();

            _watchListEditor = WorkspaceManager.CreateWindow<WatchListEditorView>();
            _watchListEditor.DataContext = _watchListEditorViewModel;
            
            // Closing requested by the view model goes through Window.Close, so it reaches the
            // same unsaved-changes prompt in OnClosing.
            _watchListEditorViewModel.CloseEvent += CloseEditor;
            _watchListEditor.Closing += OnClosing;

            _watchListEditor.ShowDialog();

        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The view model is cleared after a completed close, so a later Closing call on the
            // same instance finds null and does nothing.
            if (_watchListEditorViewModel == null)
            {
                return;
            }

            if (_watchListEditorViewModel.IsDirty)
            {
                var result = MessageService.Show(Common.Resources.ResourceService.GetString("WatchListEditorPromptBeforeClose"), Common.Resources.ResourceService.GetString("WatchListEditorCloseEditor"), MessageInput.YesNo, MessageType.Question);

                // Only an explicit No keeps the window open by cancelling the close; Yes lets the
                // close and cleanup continue.
                if (result == MessageResponse.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Unsubscribing before Dispose keeps the disposed view model from calling back into
            // CloseEditor.
            _watchListEditorViewModel.CloseEvent -= CloseEditor;
            _watchListEditorViewModel.Dispose();
            _watchListEditorViewModel = null;
        }

        private void CloseEditor(object sender, System.EventArgs e)
        {
            _watchListEditor.Close();
        }
        #endregion
    }
}
