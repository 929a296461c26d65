/*
 * Declares contracts for user interaction: showing a file dialog or an error message through Prism
 * interaction requests, and showing a cancellable progress view fed by a progress service. The
 * service hands out reporters, which begin a report, take percent values and end it, while the
 * service exposes progress, description and busy state.
 */
using System;
using System.Threading;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Services.Interaction
{
    public interface IInteractionService
    {
        IInteractionRequest FilesInteractionRequest { get; }
        IInteractionRequest MessagesInteractionRequest { get; }

        void ShowFilesView(LorroTix.UI.Prism.Interaction.FileDialogNotification notification);
        void ShowErrorMessage(string error, string details = null);

        /// <summary>
        /// Returns an IDisposable, so a caller can hold the view inside a using block; title is
        /// optional and defaults to null.
        /// </summary>
        IDisposable ShowOperationProgressView(CancellationTokenSource cancellationTokenSource,
            IProgressReportService progressReportService, string title = null);
    }



    public interface IProgressReportService
    {
        IProgressReporter GetProgressReporter();

        double Progress { get; }
        object ProgressDescription { get; }
        bool IsBusy { get; }
    }

    public interface IProgressReporter : IDescriptiveProgress<double>, IProgress<double>
    {
        /// <summary>
        /// Begin progress report. 
        /// Progress values are set from 0 to 100.
        /// </summary>
        IDisposable BeginProgressReport();

        /// <summary>
        /// Report indeterminate progress.
        /// Progress values are not set and will always be 100.
        /// </summary>
        IDisposable BeginIndeterminateProgress();

        void EndProgressReport();

        void Report(double percent);

        void Report(double percent, object description);
    }
}
