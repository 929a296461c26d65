namespace Utils.Collections
{
    /// <summary>
    /// Two values kept together.
    /// </summary>
    public class Pair<TA, TB>
    {
        public Pair(TA a, TB b)
        {
            A = a;
            B = b;
        }

        public TA A { get; set; }

        public TB B { get; set; }

        public override string ToString()
        {
            return string.Format("({0}, {1})", A, B);
        }
    }
}
