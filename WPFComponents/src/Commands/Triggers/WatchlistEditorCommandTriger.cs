using System;
using System.ComponentModel;
using System.Windows;
using WPFComponents.Commands.Triggers.Base;
using Common.Resources;
using WPFComponents.Workspace;
using Services.Messages;
using WPFComponents.WatchList.ViewModels;
using WPFComponents.WatchList.Views;

namespace WPFComponents.Commands.Triggers
{
    internal class WatchlistEditorCommandTriger : BaseCommandTrigger
    {
        WatchListEditorView _watchListEditor;
        WatchListEditorViewModel _watchListEditorViewModel;
        public WatchlistEditorCommandTriger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            _watchListEditorViewModel = new WatchListEditorViewModel();
            _watchListEditor = WorkspaceManager.CreateWindow<WatchListEditorView>();
            _watchListEditor.DataContext = _watchListEditorViewModel;
            _watchListEditorViewModel.CloseEvent += CloseEditor;
            _watchListEditor.Closing += OnClosing;
            _watchListEditor.ShowDialog();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (_watchListEditorViewModel == null)
            {
                return;
            }
            if (_watchListEditorViewModel.IsDirty)
            {
                var enumMessageResponse = MessageService.Show(ResourceService.GetString("WatchListEditorPromptBeforeClose"), ResourceService.GetString("WatchListEditorCloseEditor"),
                                      MessageInput.YesNo, MessageType.Question);
                if (enumMessageResponse == MessageResponse.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            _watchListEditorViewModel.CloseEvent -= CloseEditor;
            _watchListEditorViewModel.Dispose();
            _watchListEditorViewModel = null;
            _watchListEditor = null;
        }

        private void CloseEditor(object sender, EventArgs e)
        {
            _watchListEditor.Close();
        }
    }
}
