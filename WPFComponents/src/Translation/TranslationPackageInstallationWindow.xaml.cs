/*
 * Window for translation package installation; its constructor only loads the XAML markup.
 */
using System.Windows;

namespace WPFComponents.Translation
{
    public partial class TranslationPackageInstallationWindow : Window
    {
        public TranslationPackageInstallationWindow()
        {
            InitializeComponent();
        }
    }
}
