/*
 * Code-behind for a notice window that can save a don't-show choice or pass the user on to the
 * offline maps process window. If chkDontShow is ticked when the window closes,
 * ShowOfflineMapsInaccessible is turned off and the views configuration is saved. The ToolsMenu
 * handler skips that save by setting _skipSave before it calls Close(), then opens the process
 * window as a modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.MapLibrary.ViewModels;
using Common.MapLibrary.ViewModels.OfflineMaps;
using Common.MapLibrary.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;

namespace WPFComponents.Maps
{
    /// <summary>
    /// Interaction logic for OfflineMapsInaccessibleWindow.xaml
    /// </summary>
    public partial class OfflineMapsNotAccessibleWindow
    {
        /// <summary>
        /// Only the ToolsMenu handler sets this, so that leaving through it never saves the
        /// checkbox choice.
        /// </summary>
        private bool _skipSave;
        public OfflineMapsNotAccessibleWindow()
        {
            InitializeComponent();
        }

        private void OfflineMapsNotAccessibleWindow_OnClosed(object sender, EventArgs e)
        {
            if (chkDontShow.IsChecked == true && !_skipSave)
            {
                ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.ShowOfflineMapsInaccessible = false;
                ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.Save();
            }
        }

        private void ToolsMenu_OnMouseDown2(object sender, RoutedEventArgs routedEventArgs)
        {
            _skipSave = true;
            Close();
            // The handler returns only after this dialog is dismissed.
            var vm = new OfflineMapsProccessViewModel(ServiceManager.Get<IOfflineMapPackageService>());

            var window = new GenericWindow
            {
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.Height,
                WindowStyle = WindowStyle.ToolWindow,
                Width = 500,
                MinHeight = 200,
                MaxHeight = 500,
                DataContext = vm
            };
            window.ShowDialog();
        }
    }
}
