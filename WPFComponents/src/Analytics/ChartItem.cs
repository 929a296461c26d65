namespace WPFComponents.Analytics
{
    /// <summary>
    /// One value of a chart: the series it belongs to (e.g. phone counts), the category it is
    /// shown at (e.g. an activity) and the value.
    /// </summary>
    public class ChartItem
    {
        public ChartItem(string series, string argument, int value)
        {
            Series = series;
            Argument = argument;
            Value = value;
        }

        public string Series { get; private set; }

        public string Argument { get; private set; }

        public int Value { get; private set; }
    }
}
