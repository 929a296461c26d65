using System.Collections.Generic;
using System.Windows.Media;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Colours for the participants of a chat: within one chat each participant keeps one colour,
    /// given in the order they first appear, from a fixed palette that repeats after its last
    /// colour.
    /// </summary>
    public static class ChatColorsService
    {
        private static readonly Brush[] Palette =
            {
                Brushes.RoyalBlue, Brushes.DarkGreen, Brushes.DarkOrange, Brushes.Purple, Brushes.Firebrick,
                Brushes.Teal, Brushes.SaddleBrown, Brushes.DeepPink, Brushes.OliveDrab, Brushes.SlateGray
            };

        private static readonly Dictionary<string, Dictionary<string, Brush>> Groups = new Dictionary<string, Dictionary<string, Brush>>();

        public static Brush GetColor(string groupName, string participant)
        {
            lock (Groups)
            {
                Dictionary<string, Brush> colors;
                if (!Groups.TryGetValue(groupName ?? string.Empty, out colors))
                {
                    colors = new Dictionary<string, Brush>();
                    Groups[groupName ?? string.Empty] = colors;
                }

                Brush brush;
                if (!colors.TryGetValue(participant, out brush))
                {
                    brush = Palette[colors.Count % Palette.Length];
                    colors[participant] = brush;
                }
                return brush;
            }
        }
    }
}
