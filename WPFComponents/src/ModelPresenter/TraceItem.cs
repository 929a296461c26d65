/*
 * Holds one trace line for display, flattening the description to a single line while the tooltip
 * keeps the original text.
 */
namespace WPFComponents.ModelPresenter
{
    public class TraceItem
    {
        public TraceItem(string level, string description)
        {
            Level = level;
            // Carriage returns are dropped and newlines become spaces, so "a\r\nb" turns into "a
            // b". A null description makes Replace throw.
            Description = description.Replace("\r", "").Replace("\n", " ");
            ToolTip = description;

        }

        public string Level { get; private set; }

        public string Description { get; private set; }

        public string ToolTip { get; private set; }
    }
}
