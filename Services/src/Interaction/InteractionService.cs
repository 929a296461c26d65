/*
 * Holds four Prism interaction requests that views bind to, and raises them to show a files
 * dialog, a general view, an error message box or an operation progress view.
 * ShowOperationProgressView creates the progress view model and raises it through the application
 * dispatcher, so it can be called from any thread. It returns that view model as an IDisposable,
 * and disposing it sets its DialogResult to true.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using LorroTix;
using LorroTix.UI.Prism.Interaction;
using Common.Resources;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Services.Interaction
{
    public class InteractionService : IInteractionService
    {
        private readonly InteractionRequest<Notification> _messagesInteractionRequest;
        private readonly InteractionRequest<Notification> _generalInteractionRequest;
        private readonly InteractionRequest<FileDialogNotification> _filesInteractionRequest;
        private readonly InteractionRequest<Notification> _operationProgressInteractionRequest;
        public InteractionService()
        {
            _messagesInteractionRequest = new InteractionRequest<Notification>();
            _generalInteractionRequest = new InteractionRequest<Notification>();
            _filesInteractionRequest = new InteractionRequest<FileDialogNotification>();
            _operationProgressInteractionRequest = new InteractionRequest<Notification>();
        }

        public IInteractionRequest MessagesInteractionRequest
        {
            get { return _messagesInteractionRequest; }
        }

        public IInteractionRequest GeneralInteractionRequest
        {
            get { return _generalInteractionRequest; }
        }

        public IInteractionRequest FilesInteractionRequest
        {
            get { return _filesInteractionRequest; }
        }

        public IInteractionRequest OperationProgressInteractionRequest
        {
            get { return _operationProgressInteractionRequest; }
        }

        /// <summary>
        /// The notification is passed as-is to whichever view handles the files request.
        /// </summary>
        public void ShowFilesView(FileDialogNotification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            _filesInteractionRequest.Raise(notification);
        }

        public void ShowView(Notification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            _generalInteractionRequest.Raise(notification);
        }

        /// <summary>
        /// The error text must be non-empty, while details may be null. The message box title comes
        /// from the "Error_T" resource.
        /// </summary>
        public void ShowErrorMessage(String error, String details = null)
        {
            if (String.IsNullOrEmpty(error))
            {
                throw new ArgumentException("Value cannot be null or empty.", "error");
            }

            var dialogViewModel = new DetailedMessageBoxNotification(
                error,
                ResourceService.GetString("Error_T"),
                details,
                MessageBoxImage.Error);

            _messagesInteractionRequest.Raise(dialogViewModel);
        }

        public IDisposable ShowOperationProgressView(CancellationTokenSource cancellationTokenSource, IProgressReportService progressReportService, String title = null)
        {
            var content = new DisposableOperationProgressViewModel(cancellationTokenSource, progressReportService);
            if (title != null)
            {
                content.Title = title;
            }

            var notification = new Notification { Content = content };
            // BeginInvoke queues the Raise on the UI thread and returns at once. The caller gets
            // the view model before the view has necessarily been shown.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action<Notification>)_operationProgressInteractionRequest.Raise, notification);

            return content;
        }

        /// <summary>
        /// The handle returned by ShowOperationProgressView. Dispose only sets DialogResult to true
        /// and does not cancel the token source.
        /// </summary>
        private class DisposableOperationProgressViewModel : OperationProgressViewModel, IDisposable
        {
            public DisposableOperationProgressViewModel(CancellationTokenSource cancellationTokenSource, IProgressReportService progressReportService)
                : base (cancellationTokenSource, progressReportService)
            {
            }

            public void Dispose()
            {
                DialogResult = true;
            }
        }
    }
}
