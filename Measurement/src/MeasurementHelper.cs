/*
 * Picks the default measurement system once from the current region's IsMetric flag, and maps each
 * system to its display name from the resources.
 */
namespace Measurement
{
    using System.Globalization;
    using Measurement.Properties;

    public enum MeasurementSystem
    {
        Metric,
        Us
    }

    public static class MeasurementHelper
    {
        private static readonly MeasurementSystem _measurementSystem;

        /// <summary>
        /// Runs once, at type initialization, so a region change made later is not seen.
        /// </summary>
        static MeasurementHelper()
        {
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                _measurementSystem = MeasurementSystem.Metric;
            }
            else
            {
                _measurementSystem = MeasurementSystem.Us;
            }
        }

        public static MeasurementSystem CurrentMeasurementSystem
        {
            get { return _measurementSystem; }
        }

        public static string GetMeasurementSystemName(MeasurementSystem system)
        {
            // Any value other than Us, including an undefined one, falls through to the metric
            // name.
            if (system == MeasurementSystem.Us)
            {
                return Resources.UsSystemName;
            }
            else
            {
                return Resources.MetricSystemName;
            }
        }
    }
}
