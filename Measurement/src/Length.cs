namespace Measurement
{
    using System;
    using Measurement.Properties;

    /// <summary>
    /// Represents an implementation of <see cref="MeasurementUnit">MeasurementUnit</see> compatible with scalar length measurements.
    /// </summary>
    public class Length : MeasurementUnit
    {
        /// <summary>
        /// The US equivalent of this unit in meters.
        /// </summary>
        private double _metricToUsFactor;

        /// <summary>
        /// The metric equivalent of this unit in meters.
        /// </summary>
        private double _metricToMeterFactor;

        /// <summary>
        /// The metric version of this unit's text, singular.
        /// </summary>
        private string _metricUnitTextSingular;

        /// <summary>
        /// The metric version of this unit's text, formatted for use with more than one.
        /// </summary>
        private string _metricUnitTextPlural;

        /// <summary>
        /// The metric version of this unit's text, with abbreviation.
        /// </summary>
        private string _metricUnitTextAbbrev;

        /// <summary>
        /// The metric version of unit's text, formatted for a value of one.
        /// </summary>
        private string _metricUnitSingle;

        /// <summary>
        /// The metric version of unit's text, formatted for a value other than one.
        /// </summary>
        private string _metricUnitFormatMultiple;

        /// <summary>
        /// The metric version of unit's text, formatted for a value of one with abbreviation.
        /// </summary>
        private string _metricUnitSingleAbbrev;

        /// <summary>
        /// The metric version of unit's text, formatted for a value other than one with abbreviation.
        /// </summary>
        private string _metricUnitFormatMultipleAbbrev;

        /// <summary>
        /// The US version of this unit's text, singular.
        /// </summary>
        private string _usUnitTextSingular;

        /// <summary>
        /// The US version of this unit's text, formatted for use with more than one.
        /// </summary>
        private string _usUnitTextPlural;

        /// <summary>
        /// The US version of this unit's text, with abbreviation.
        /// </summary>
        private string _usUnitTextAbbrev;

        /// <summary>
        /// The US version of unit's text, formatted for a value of one.
        /// </summary>
        private string _usUnitSingle;

        /// <summary>
        /// The US version of unit's text, formatted for a value other than one.
        /// </summary>
        private string _usUnitFormatMultiple;

        /// <summary>
        /// The US version of unit's text, formatted for a value of one with abbreviation.
        /// </summary>
        private string _usUnitSingleAbbrev;

        /// <summary>
        /// The US version of unit's text, formatted for a value other than one with abbreviation.
        /// </summary>
        private string _usUnitFormatMultipleAbbrev;

        /// <summary>
        /// The instance of the Length measurement that represents one meter as
        /// the metric value and one foot as the US value.
        /// </summary>
        private static Length _meterFoot = new Length(
            0.3048, // meter/0.3048=foot
            1, // one meter obviously equals one meter
            // Metric units
            Resources.Meter,
            Resources.Meters,
            Resources.MeterSign,
            Resources.Meter1,
            Resources.Meters_F0,
            Resources.M1,
            Resources.M_F0,
            // US units
            Resources.Foot,
            Resources.Feet,
            Resources.Ft,
            Resources.Foot1,
            Resources.Feet_F0,
            Resources.Ft1,
            Resources.Ft_F0);

        /// <summary>
        /// The instance of the Length measurement that represents one meter as
        /// the metric value and one yard as the US value.
        /// </summary>
        private static Length _meterYard = new Length(
            0.9144, // meter/0.9144=yard
            1, // one meter obviously equals one meter
            // Metric units
            Resources.Meter,
            Resources.Meters,
            Resources.MeterSign,
            Resources.Meter1,
            Resources.Meters_F0,
            Resources.M1,
            Resources.M_F0,
            // US units
            Resources.Yard,
            Resources.Yards,
            Resources.Yd,
            Resources.Yard1,
            Resources.Yards_F0,
            Resources.Yd1,
            Resources.Yd_F0);

        /// <summary>
        /// The instance of the Length measurement that represents one kilometer as
        /// the metric value and one mile as the US value.
        /// </summary>
        private static Length _kmMile = new Length(
            1.609344, // kilometer/1.609344=mile
            1000, // one kilometer equals 1000 meters
            // Metric units
            Resources.Kilometer,
            Resources.Kilometers,
            Resources.Km,
            Resources.Kilometer1,
            Resources.Kilometers_F0,
            Resources.Km1,
            Resources.Km_F0,
            // US units
            Resources.Mile,
            Resources.Miles,
            Resources.Mi,
            Resources.Mile1,
            Resources.Miles_F0,
            Resources.Mi1,
            Resources.Mi_F0);

        /// <summary>
        /// Initializes a new instance of the Length class.
        /// </summary>
        /// <param name="metricToUsFactor">The factor between the US and the metric version of this unit.</param>
        /// <param name="metricToMeterFactor">The metric version of this unit in meters.</param>
        /// <param name="metricUnitTextSingular">The metric version of this unit's text, singular.</param>
        /// <param name="metricUnitTextPlural">The metric version of this unit's text, formatted for use with more than one.</param>
        /// <param name="usUnitTextSingular">The US version of this unit's text, singular.</param>
        /// <param name="usUnitTextPlural">The US version of this unit's text, formatted for use with more than one.</param>
        private Length(
            double metricToUsFactor,
            double metricToMeterFactor,
            string metricUnitTextSingular,
            string metricUnitTextPlural,
            string metricUnitTextAbbrev,
            string metricUnitSingle,
            string metricUnitFormatMultiple,
            string metricUnitSingleAbbrev,
            string metricUnitFormatMultipleAbbrev,
            string usUnitTextSingular,
            string usUnitTextPlural,
            string usUnitTextAbbrev,
            string usUnitSingle,
            string usUnitFormatMultiple,
            string usUnitSingleAbbrev,
            string usUnitFormatMultipleAbbrev)
        {
            // A zero factor is rejected because TransformMeasurementSystemCore divides by it when
            // converting from Metric. The meter factor is not checked here, although FromGeneral
            // divides by it.
            if (metricToUsFactor == 0)
            {
                throw new ArgumentException("Value cannot be zero.", "metricToUsFactor");
            }

            // Both factors are expressed in meters per unit. Metric to US divides by
            // _metricToUsFactor and US to metric multiplies by it. For MeterFoot, 1 m / 0.3048 =
            // 3.2808 ft.
            _metricToUsFactor = metricToUsFactor;
            _metricToMeterFactor = metricToMeterFactor;

            // The texts are captured once at construction. The static instances read Resources
            // during type initialization, so later culture changes do not alter their unit text.
            _metricUnitTextSingular = metricUnitTextSingular;
            _metricUnitTextPlural = metricUnitTextPlural;
            _metricUnitTextAbbrev = metricUnitTextAbbrev;

            // The single-value strings are returned as they are, with no number. The Multiple
            // strings are composite formats with a {0} placeholder for the value.
            _metricUnitSingle = metricUnitSingle;
            _metricUnitFormatMultiple = metricUnitFormatMultiple;
            _metricUnitSingleAbbrev = metricUnitSingleAbbrev;
            _metricUnitFormatMultipleAbbrev = metricUnitFormatMultipleAbbrev;

            _usUnitTextSingular = usUnitTextSingular;
            _usUnitTextPlural = usUnitTextPlural;
            _usUnitTextAbbrev = usUnitTextAbbrev;

            _usUnitSingle = usUnitSingle;
            _usUnitFormatMultiple = usUnitFormatMultiple;
            _usUnitSingleAbbrev = usUnitSingleAbbrev;
            _usUnitFormatMultipleAbbrev = usUnitFormatMultipleAbbrev;
        }

        /// <summary>
        /// Gets the distinct ID of this class.
        /// </summary>
        /// <value>A <see cref="String">String</see> that represents the distinct ID of this measurement unit
        /// instance.</value>
        public override string ID
        {
            get
            {
                // Every Length instance shares this ID. MeasuredValue.Convert compares IDs, so
                // converting between MeterFoot, MeterYard and KilometerMile is allowed.
                return "Length";
            }
        }

        /// <summary>
        /// Gets an instance of the Length measurement that represents one meter as
        /// the metric value and one foot as the US value.
        /// </summary>
        public static Length MeterFoot
        {
            get
            {
                return _meterFoot;
            }
        }

        /// <summary>
        /// Gets an instance of the Length measurement that represents one meter as
        /// the metric value and one yard as the US value.
        /// </summary>
        public static Length MeterYard
        {
            get
            {
                return _meterYard;
            }
        }

        /// <summary>
        /// Gets an instance of the Length measurement that represents one kilometer as
        /// the metric value and one mile as the US value.
        /// </summary>
        public static Length KilometerMile
        {
            get
            {
                return _kmMile;
            }
        }

        /// <summary>
        /// The order matters because _metricToMeterFactor applies only to metric values. A Us value
        /// is first brought to Metric and then scaled. For example, 2 mi becomes 3.218688 km and
        /// then 3218.688 m.
        /// </summary>
        protected override double ToGeneral(double value, MeasurementSystem system)
        {
            // Transform what we have to the metric system
            value = this.TransformMeasurementSystem(value, system, MeasurementSystem.Metric);

            // Then convert it to the base-level in terms of meters
            return value * _metricToMeterFactor;
        }

        /// <summary>
        /// This is the reverse of ToGeneral. The value is divided down to the metric unit first,
        /// and only then moved to the requested system. For example, 3218.688 m becomes 3.218688
        /// km, then 2 mi.
        /// </summary>
        protected override double FromGeneral(double value, MeasurementSystem system)
        {
            // Convert the general value from meters to our local value
            double metricResult = value / _metricToMeterFactor;

            // Now convert it to the appropriate measurement system and return it
            return this.TransformMeasurementSystem(metricResult, MeasurementSystem.Metric, system);
        }

        /// <summary>
        /// Only called with differing systems, so the else branch means Us to Metric.
        /// </summary>
        protected override double TransformMeasurementSystemCore(double value, MeasurementSystem sourceSystem, MeasurementSystem targetSystem)
        {
            if (sourceSystem == MeasurementSystem.Metric)
            {
                return value / _metricToUsFactor;
            }
            else
            {
                return value * _metricToUsFactor;
            }
        }

        /// <summary>
        /// Returns a value indicating whether this instance and the specified object are equal.
        /// </summary>
        /// <param name="other">An instance of <see cref="MeasurementUnit">MeasurementUnit</see> to compare with this instance.</param>
        /// <returns><b>True</b> if <i>other</i> and this instance are the same type and represent
        /// the same value; otherwise, <b>false</b>.</returns>
        internal override bool Equals(MeasurementUnit other)
        {
            // Length narrows the base rule. Each static Length instance is equal only to itself,
            // so MeterFoot and MeterYard differ even though their types match.
            return object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        internal override int GetHashCodeInternal()
        {
            // Equal references share a factor, so this keeps equal units hashing alike. MeterFoot
            // and MeterYard share the factor 1 and may collide without being equal.
            return _metricToMeterFactor.GetHashCode();
        }

        /// <summary>
        /// Gets the singular version of this unit's textual representation.
        /// </summary>
        /// <value>A <see cref="String">String</see> that contains the singular version of this unit's textual
        /// representation.</value>
        public override string GetUnitTextSingular(MeasurementSystem system)
        {
            // Any system other than Metric falls to the US text. The same rule applies in each
            // text getter below.
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitTextSingular;
            }
            else
            {
                return _usUnitTextSingular;
            }
        }

        /// <summary>
        /// Gets the plural version of this unit's textual representation.
        /// </summary>
        /// <value>A <see cref="String">String</see> that contains the plural version of this unit's
        /// textual representation.</value>
        public override string GetUnitTextPlural(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitTextPlural;
            }
            else
            {
                return _usUnitTextPlural;
            }
        }

        /// <summary>
        /// Gets the abbreviated version of this unit's textual representation.
        /// </summary>
        /// <value>A <see cref="String">String</see> that contains the abbreviated version of this unit's textual
        /// representation.</value>
        public override string GetAbbreviatedUnitText(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitTextAbbrev;
            }
            else
            {
                return _usUnitTextAbbrev;
            }
        }

        protected override string GetUnitTextForSingleValue(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitSingle;
            }
            else
            {
                return _usUnitSingle;
            }
        }

        protected override string GetUnitTextForMultipleValues(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitFormatMultiple;
            }
            else
            {
                return _usUnitFormatMultiple;
            }
        }

        protected override string GetAbbreviatedUnitTextForSingleValue(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitSingleAbbrev;
            }
            else
            {
                return _usUnitSingleAbbrev;
            }
        }

        protected override string GetAbbreviatedUnitTextForMultipleValues(MeasurementSystem system)
        {
            if (system == MeasurementSystem.Metric)
            {
                return _metricUnitFormatMultipleAbbrev;
            }
            else
            {
                return _usUnitFormatMultipleAbbrev;
            }
        }
    }
}
