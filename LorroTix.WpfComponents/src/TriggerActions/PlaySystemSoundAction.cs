/*
 * Plays a system sound when its trigger fires; the sound is chosen by name in XAML through
 * SystemSoundTypeConverter.
 */
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Interactivity;

namespace LorroTix.WpfComponents.TriggerActions
{
    public class PlaySystemSoundAction : TriggerAction<DependencyObject>
    {
        #region SystemSoundProperty

        public static readonly DependencyProperty SystemSoundProperty = DependencyProperty.Register(
            "SystemSound", typeof (SystemSound), typeof (PlaySystemSoundAction));

        /// <summary>
        /// The converter turns names such as "Warning" into a SystemSound, and unknown names into
        /// null.
        /// </summary>
        [TypeConverter(typeof (SystemSoundTypeConverter))]
        public SystemSound SystemSound
        {
            get { return (SystemSound) GetValue(SystemSoundProperty); }
            set { SetValue(SystemSoundProperty, value); }
        }

        #endregion SystemSoundProperty

        protected override void Invoke(object parameter)
        {
            // An unset or unrecognized sound leaves the action silent instead of throwing.
            if (SystemSound != null)
            {
                SystemSound.Play();
            }
        }
    }
}
