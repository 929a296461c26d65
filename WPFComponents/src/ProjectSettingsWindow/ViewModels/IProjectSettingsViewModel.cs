/*
 * Contract for a settings page with name, icon, dirty and valid flags, change notification and a
 * SavePage call.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    public interface IProjectSettingsViewModel : INotifyPropertyChanged
    {
        string Name { get; }
        ImageSource Icon { get; }

        void SavePage();
        bool IsDirty { get; }
        bool IsValid { get; }
    }
}
