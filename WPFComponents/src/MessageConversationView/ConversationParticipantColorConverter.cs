using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WPFComponents.MessageConversationView
{
    /// <summary>
    /// The colour a conversation shows a participant in, by the participant's number: 1 takes the
    /// first colour of ColorDescriptions, and numbers past the last colour start again from the
    /// first. 0 (or less), the device's owner, is silver.
    /// </summary>
    public class ConversationParticipantColorConverter : IValueConverter
    {
        private static readonly Color[] _colors =
        {
            Color.FromRgb(0x9B, 0xC4, 0xE2),
            Color.FromRgb(0xB5, 0xD9, 0x9C),
            Color.FromRgb(0xF5, 0xC2, 0x8E),
            Color.FromRgb(0xD7, 0xB4, 0xE0),
            Color.FromRgb(0xF2, 0xA7, 0xA7),
            Color.FromRgb(0xA8, 0xDD, 0xD6),
            Color.FromRgb(0xF0, 0xE0, 0x8C),
            Color.FromRgb(0xC9, 0xC0, 0xAE)
        };

        public Color[] ColorDescriptions
        {
            get { return (Color[])_colors.Clone(); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = value is int ? (int)value : 0;
            var color = index <= 0 ? Colors.Silver : _colors[(index - 1) % _colors.Length];
            return targetType == typeof(Color) ? (object)color : new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
