/*
 * View model for the translation progress dialog. StartTranslation hands the requests to
 * TranslationService with a progress reporter, a cancellation token and a completion callback.
 * Progress reports update Progress and a 1-based CurrentRequestIndex for binding, and completion
 * stores Result and raises RequestClose. StopTranslation disables cancelling, marks the run
 * cancelled and signals the token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LorroTix;
using Services.Translation;

namespace WPFComponents.Translation
{
    class TranslationProgressViewModel : NotifyPropertyChangedBase
    {
        public event EventHandler RequestClose;
        private void InvokeRequestClose()
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null reference.
            var eh = RequestClose;
            if (eh != null) eh(this, EventArgs.Empty);
        }

        public TranslationProgressViewModel()
        {
            _canCancel = true;
            // Starts at 1, matching OnProgressChanged, which never sets 0.
            _currentRequestIndex = 1;
        }

        public bool CanCancel
        {
            get
            {
                return this._canCancel;
            }

            set
            {
                this._canCancel = value;
                RaisePropertyChanged("CanCancel");
            }
        }

        public double Progress
        {
            get
            {
                return this._progress;
            }

            set
            {
                this._progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public int ItemCount
        {
            get
            {
                return this._itemCount;
            }

            set
            {
                this._itemCount = value;
                RaisePropertyChanged("ItemCount");
            }
        }

        public int CurrentRequestIndex
        {
            get
            {
                return this._currentRequestIndex;
            }

            set
            {
                this._currentRequestIndex = value;
                RaisePropertyChanged("CurrentRequestIndex");
            }
        }

        public IEnumerable<TranslationRequestResult> Result { get; private set; }

        public bool IsCancelled { get; private set; }

        public void StartTranslation(IEnumerable<TranslationRequest> requests)
        {
            // Progress<T> captures the synchronization context at construction, so when built on
            // the UI thread its callbacks and property changes run there.
            Progress<double> progress = new Progress<double>(OnProgressChanged);
            TranslationService.Translate(requests, progress, _cancellationTokenSource.Token, OnTranslationFinished);
        }

        /// <summary>
        /// Treats progress as a fraction: with ItemCount 4, 0.6 gives (int)2.4 = 2, 0.1 gives 0
        /// which is raised to 1, and 1.0 gives 4.
        /// </summary>
        private void OnProgressChanged(double progress)
        {
            Progress = progress;
            var currentRequestIndex = (int) (progress * ItemCount);
            if (currentRequestIndex == 0)
            {
                currentRequestIndex = 1;
            }
            CurrentRequestIndex = currentRequestIndex;
        }

        private void OnTranslationFinished(IEnumerable<TranslationRequestResult> translationRequestResults)
        {
            Result = translationRequestResults;
            InvokeRequestClose();
        }

        /// <summary>
        /// RequestClose is raised only from OnTranslationFinished, so the dialog stays open until
        /// the service reports completion.
        /// </summary>
        public void StopTranslation()
        {
            CanCancel = false;
            IsCancelled = true;
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// A cancelled token stays cancelled, so each run needs a new view model.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private bool _canCancel;

        private double _progress;
        private int _itemCount;
        private int _currentRequestIndex;
    }
}
