namespace Data.Models
{
    /// <summary>
    /// Where a carved model was found, e.g. the file or memory it was carved from. Models carved
    /// from the same source have equal carve sources.
    /// </summary>
    public class CarveSource
    {
        public CarveSource(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as CarveSource;
            return other != null && Equals(Source, other.Source);
        }

        public override int GetHashCode()
        {
            return Source != null ? Source.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return string.Format("CarveSource({0})", Source);
        }
    }
}
