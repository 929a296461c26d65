/*
 * A progress window that cancels any close until its view model asks for it. Initialize must run
 * after DataContext is set to a TranslationProgressViewModel, because it casts that context and
 * subscribes to RequestClose. The close button only asks the view model to stop translating, and
 * the window then closes when RequestClose is raised.
 */
namespace WPFComponents.Translation
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;

    public partial class TranslationProgressWindow
    {
        /// <summary>
        /// A special flag to allow the window to get closed.
        /// </summary>
        private bool _permitClosing;

        /// <summary>
        /// Initializes a new instance of the TranslationProgressWindow class.
        /// </summary>
        public TranslationProgressWindow()
        {
            this.InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = (TranslationProgressViewModel)this.DataContext;
            viewModel.RequestClose += this.ViewModelRequestClose;
        }

        private void ViewModelRequestClose(object sender, EventArgs e)
        {
            // Invoke lets RequestClose be raised on any thread, because the flag and Close run on
            // the window's dispatcher thread.
            this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this._permitClosing = true;
                                        this.Close();
                                    }));
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unless ViewModelRequestClose has set the flag first, the close is cancelled.
            if (!_permitClosing)
            {
                e.Cancel = true;
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            var viewModel = (TranslationProgressViewModel)this.DataContext;
            viewModel.StopTranslation();
        }
    }
}
