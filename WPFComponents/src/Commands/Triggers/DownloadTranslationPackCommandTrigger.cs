using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Translation;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Downloads and installs the translation pack, showing the one download window.
    /// </summary>
    class DownloadTranslationPackCommandTrigger : BaseCommandTrigger
    {
        public override void Execute(object parameter)
        {
            DownloadTranslationsWindow.ShowTranslationWindow();
        }
    }
}
