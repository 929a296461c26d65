using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WPFComponents.ImageTable;
using Services.Logger;

namespace WPFComponents.Core
{
    /// <summary>
    /// Abstract class which loads the view asynchronously
    /// </summary>
    /// <typeparam name="TController">Type of the view controller</typeparam>
    public abstract class AbstractAsyncViewContent<TController> : AbstractViewContent<TController> where TController : class, IController
    {
        private readonly LoadingDataView _loadingView;
        /// <summary>
        /// A fresh source is created per instance, so each view can cancel only its own load.
        /// </summary>
        protected CancellationTokenSource _asyncLoadingCancellation = new CancellationTokenSource();

        /// <summary>
        /// Default Ctor
        /// </summary>
        protected AbstractAsyncViewContent()
        {
            _loadingView = new LoadingDataView();
            Content = _loadingView;
        }

        /// <summary>
        /// Gets AsyncLoadingCancellationToken (CancellationTokenSource)
        /// </summary>
        protected CancellationTokenSource AsyncLoadingCancellationToken
        {
            get { return _asyncLoadingCancellation; }
        }

        /// <summary>
        /// View element for the asynchronous load
        /// </summary>
        protected abstract FrameworkElement View { get; }

        /// <summary>
        /// View model to be attached to the view
        /// </summary>
        protected abstract object ViewModel { get; }

        /// <summary>
        /// Gets the title of the view
        /// </summary>
        /// <returns>Title</returns>
        protected abstract string GetTitle();

        #region Loader

        /// <summary>
        /// Asynchronously load data and initialize the view
        /// </summary>
        /// <param name="param"></param>
        public void LoadDataAsync(object param)
        {
            Title = GetTitle();
            // LongRunning asks the scheduler for a dedicated thread, so a slow load does not hold
            // up a thread-pool worker.
            var task = new Task(LoadData, param, _asyncLoadingCancellation.Token, TaskCreationOptions.LongRunning);
            // The continuation runs whether the load succeeded, failed or was cancelled, so the
            // view always leaves the loading placeholder.
            task.ContinueWith(TaskLoadAsyncDone);
            task.Start();
        }

        private void TaskLoadAsyncDone(Task task)
        {
            if (task.Exception != null)
            {
                // A faulted load is only logged and the view is still shown, with whatever data
                // was set before the failure.
                ServiceLog.Error(task.Exception);
            }
            // The view may only be touched on the UI thread, and ApplicationIdle delays the switch
            // until pending input and rendering have been handled.
            Dispatcher.BeginInvoke(new Action(LoadDataDone), DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Performs the view initializations. Can be overridden by sub-classes
        /// </summary>
        /// <param name="param">Parameter to be passed</param>
        protected virtual void LoadData(object param)
        {
        }

        /// <summary>
        /// Finalize the view initialization
        /// </summary>
        protected virtual void LoadDataDone()
        {
            if (IsDisposed)
            {
                return;
            }
            // Clearing the source marks loading as finished, so Dispose no longer cancels or waits
            // on it.
            _asyncLoadingCancellation = null;
            View.DataContext = ViewModel;
            Content = View;
        }
        #endregion

        /// <summary>
        /// Dispose view elements
        /// </summary>
        /// <param name="disposing">True = detroy all, False = OK Garbage collector is on the way</param>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // The source is still set only while a load is pending, so cancellation is
                // requested just for a load that has not finished.
                if (_asyncLoadingCancellation != null)
                {
                    // Cancel sets the token's wait handle, so the WaitOne below returns at once
                    // instead of blocking.
                    if (!_asyncLoadingCancellation.IsCancellationRequested) _asyncLoadingCancellation.Cancel();
                    _asyncLoadingCancellation.Token.WaitHandle.WaitOne();
                }
                var disposable = View as IDisposable;
                if (disposable != null) disposable.Dispose();
                disposable = ViewModel as IDisposable;
                if (disposable != null) disposable.Dispose();

            }

            base.Dispose(disposing);
        }
    }
}
