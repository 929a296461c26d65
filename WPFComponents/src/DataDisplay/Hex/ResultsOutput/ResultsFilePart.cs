/*
 * Record of a named file part with start and end offsets, all fixed at construction and read-only
 * afterwards.
 */
namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsFilePart
    {
        public ResultsFilePart(string name, long start, long end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public string Name { get; private set; }
        public long Start { get; private set; }
        public long End { get; private set; }
    }
}
