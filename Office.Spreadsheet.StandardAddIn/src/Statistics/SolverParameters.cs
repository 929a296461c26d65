namespace Office.Spreadsheet.StandardAddIn.Statistics {
    /// <summary>
    /// The search interval and starting point a distribution gives the root finder when inverting
    /// its cumulative probability.
    /// </summary>
    internal sealed class SolverParameters {
        public SolverParameters(double lowerValue, double upperValue, double initialValue) {
            LowerValue = lowerValue;
            UpperValue = upperValue;
            InitialValue = initialValue;
        }

        public double LowerValue { get; private set; }

        public double UpperValue { get; private set; }

        public double InitialValue { get; private set; }
    }
}
