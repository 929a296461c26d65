/*
 * View model behind the operation progress view. It keeps the token source and progress service
 * passed in by its creator, and exposes Title, DialogResult and a cancel/close command. Title
 * defaults to the registered ApplicationService's title, or otherwise to the entry assembly's
 * AssemblyTitleAttribute. The command cancels the operation if it is still running and then sets
 * DialogResult to true. Failures are reported through the view model's own message interaction
 * request.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using LorroTix;
using LorroTix.PrismExtensions.Interaction;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Services.Interaction
{
    internal class OperationProgressViewModel : NotifyPropertyChangedBase
    {
        private Boolean? _dialogResult;
        protected readonly CancellationTokenSource _cancellationTokenSource;
        protected readonly IProgressReportService _progressReportService;
        protected readonly DelegateCommand _cancelCloseCommand;
        protected readonly InteractionRequest<MessageBoxNotification> _messagesInteractionRequest;

        private String _title;

        public OperationProgressViewModel(CancellationTokenSource cancellationTokenSource, IProgressReportService progressReportService)
        {
            _cancellationTokenSource = cancellationTokenSource;
            _progressReportService = progressReportService;
            // The command is enabled only when a token source was supplied (see
            // CanExecuteCancelCloseCommand).
            _cancelCloseCommand = new DelegateCommand(ExecuteCancelCloseCommand, CanExecuteCancelCloseCommand);
            _messagesInteractionRequest = new InteractionRequest<MessageBoxNotification>();
            var applicationService = ServiceManager.Get<Application.ApplicationService>();
            if (applicationService != null)
            {
                _title = applicationService.Title;
            }
            else
            {
                // Fallback used when no ApplicationService is registered. If there is no title
                // attribute, or its title is empty, _title stays null.
                object[] titleAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (titleAttributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)titleAttributes[0];
                    if (titleAttribute.Title != String.Empty)
                    {
                        _title = titleAttribute.Title;
                    }
                }
            }
        }

        public Boolean? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                // PropertyChanged is raised only when the value actually changes. Setting true
                // twice notifies the view once.
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }

        public String Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        public IProgressReportService ProgressReportService
        {
            get { return _progressReportService; }
        }

        public ICommand CancelCloseCommand
        {
            get { return _cancelCloseCommand; }
        }

        public IInteractionRequest MessagesInteractionRequest
        {
            get { return _messagesInteractionRequest; }
        }

        protected virtual Boolean CanExecuteCancelCloseCommand()
        {
            return _cancellationTokenSource != null;
        }

        protected virtual void ExecuteCancelCloseCommand()
        {
            try
            {
                // Cancels when there is no progress service to ask, or when the operation is still
                // busy. After the work has finished, the command only closes the view.
                if (_progressReportService == null || _progressReportService.IsBusy)
                {
                    if (_cancellationTokenSource != null)
                    {
                        try
                        {
                            _cancellationTokenSource.Cancel();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }

                DialogResult = true;
            }
            catch (Exception ee)
            {
                // Any other failure is shown as an error message box, with the application title
                // taken from ApplicationService.
                MessageBoxNotification message = new MessageBoxNotification(MessageBoxImage.Error);
                message.Content = ee.Message;
                message.Title = ServiceManager.Get<Application.ApplicationService>().Title;
                _messagesInteractionRequest.Raise(message);
            }
        }

        /// <summary>
        /// Lets derived view models report errors through the same message interaction request.
        /// </summary>
        protected void ShowErrorMessage(String message)
        {
            MessageBoxNotification notificationMessage = new MessageBoxNotification(MessageBoxImage.Error);
            notificationMessage.Content = message;
            notificationMessage.Title = ServiceManager.Get<Application.ApplicationService>().Title;
            _messagesInteractionRequest.Raise(notificationMessage);
        }
    }
}
