namespace WPFComponents.Translation
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using WPFComponents.Workspace;

    public partial class DownloadTranslationsWindow
    {
        #region Singleton

        /// <summary>
        /// Holds the one open window; OnClosed clears it so the next call builds a new window and
        /// view model.
        /// </summary>
        private static DownloadTranslationsWindow _instance;

        /// <summary>
        /// Shows a unique instance of the download translations window. If the window was already i.e. visible, the instance will be activated but no new window created.
        /// </summary>
        public static void ShowTranslationWindow()
        {
            if (_instance == null)
            {
                var viewModel = new DownloadTranslationsViewModel();
                _instance = new DownloadTranslationsWindow
                                {
                                    Owner = WorkspaceManager.MainWindow,
                                    DataContext = viewModel
                                };

                // Subscribes to RequestClose before Start, so a completion reported early still
                // reaches the window and it can close.
                _instance.Initialize();

                viewModel.Start();

                // Start may already have closed the window, which clears the instance.
                if (_instance == null)
                {
                    return;
                }
            }

            // An existing instance only gets Show; no second view model is created or started.
            _instance.Show();
        }

        #endregion

        #region Boilerplate

        /// <summary>
        /// A special flag to allow the window to get closed.
        /// </summary>
        private bool _permitClosing;

        /// <summary>
        /// Initializes a new instance of the DownloadTranslationsWindow class.
        /// </summary>
        private DownloadTranslationsWindow()
        {
            this.InitializeComponent();
        }

        public void Initialize()
        {
            // Throws if DataContext is not a DownloadTranslationsViewModel.
            var viewModel = (DownloadTranslationsViewModel)this.DataContext;
            viewModel.RequestClose += this.ViewModelRequestClose;
        }

        private void ViewModelRequestClose(object sender, EventArgs e)
        {
            // Invoke runs the close on the window's own thread. The flag is set before Close so
            // WindowClosing lets it through.
            this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this._permitClosing = true;
                                        this.Close();
                                    }));
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels title-bar and keyboard closes; only RequestClose closes the window.
            if (!_permitClosing)
            {
                e.Cancel = true;
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // Only asks the view model to stop; the window closes when it raises RequestClose.
            var viewModel = (DownloadTranslationsViewModel)this.DataContext;
            viewModel.Stop();
        }

        protected override void OnClosed(EventArgs e)
        {
            _instance = null;
            base.OnClosed(e);
        }

        #endregion
    }
}
