namespace Measurement
{
    using System;

    /// <summary>
    /// Provides the behavior and properties for a generalized measurement.
    /// </summary>
    /// <devdoc>
    /// <para>All measurements should be based on a specific unit, such as Foot, MILE, or Centimeter.
    /// This unit must be known whenever values are converted or measurement attributes
    /// are exposed.</para>
    /// </devdoc>
    public abstract class MeasurementUnit
    {
        /// <summary>
        /// Gets the distinct ID of this measurement unit.
        /// </summary>
        /// <value>A <see cref="String" /> that represents the distinct ID of this measurement unit.</value>
        public abstract string ID { get; }

        /// <summary>
        /// Gets the text to use for formatting a measurement for a value equal to one.
        /// </summary>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <returns>A <see cref="String" /> that contains the singular version of this unit's textual representation.</returns>
        public abstract string GetUnitTextSingular(MeasurementSystem system);

        /// <summary>
        /// Gets the text to use for formatting a measurement for any value, including one.
        /// </summary>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <returns>A <see cref="String" /> that contains the plural version of this unit's textual representation.</returns>
        public abstract string GetUnitTextPlural(MeasurementSystem system);

        /// <summary>
        /// Gets the abbreviated text to use for formatting a measurement for any value, including one.
        /// </summary>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <returns>A <see cref="String" /> that contains the abbreviated version of this unit's textual representation.</returns>
        public abstract string GetAbbreviatedUnitText(MeasurementSystem system);

        /// <summary>
        /// Converts the specified value from its native system to the base system for this unit.
        /// </summary>
        /// <remarks>
        /// Base system refers to the <see cref="MeasurementSystem">MeasurementSystem</see> enumeration.
        /// Native system is dependent on whether the unit value is inherently included with a particular
        /// system, such as a <see cref="MeasurementSystem">MeasurementSystem.Metric</see> unit
        /// vs a <see cref="MeasurementSystem">MeasurementSystem.Us</see> unit.
        /// </remarks>
        /// <param name="value">The value to convert.</param>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <returns>A <see cref="Double" /> containing the converted value.</returns>
        protected abstract double ToGeneral(double value, MeasurementSystem system);

        /// <summary>
        /// Converts the specified value from the base system for this unit to its native system.
        /// </summary>
        /// <remarks>
        /// Base system refers to the <see cref="MeasurementSystem">MeasurementSystem</see> enumeration.
        /// Native system is dependent on whether the unit value is inherently included with a particular
        /// system, such as a <see cref="MeasurementSystem">MeasurementSystem.Metric</see> unit
        /// vs a <see cref="MeasurementSystem">MeasurementSystem.Us</see> unit.
        /// </remarks>
        /// <param name="value">The value to convert.</param>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <returns>A <see cref="Double" /> containing the converted value.</returns>
        protected abstract double FromGeneral(double value, MeasurementSystem system);

        /// <summary>
        /// Converts the specified value from one measurement system to the other.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="sourceSystem">One of the enumeration values that indicates the source measurement system.</param>
        /// <param name="targetSystem">One of the enumeration values that indicates the target measurement system.</param>
        /// <returns>A <see cref="Double" /> containing the converted value.</returns>
        protected abstract double TransformMeasurementSystemCore(double value, MeasurementSystem sourceSystem, MeasurementSystem targetSystem);

        protected abstract string GetUnitTextForSingleValue(MeasurementSystem system);

        protected abstract string GetUnitTextForMultipleValues(MeasurementSystem system);

        protected abstract string GetAbbreviatedUnitTextForSingleValue(MeasurementSystem system);

        protected abstract string GetAbbreviatedUnitTextForMultipleValues(MeasurementSystem system);

        /// <summary>
        /// Returns the value unchanged when both systems match. TransformMeasurementSystemCore is
        /// therefore only reached with two different systems, so a derived class may treat its
        /// non-metric source branch as Us-to-Metric.
        /// </summary>
        public double TransformMeasurementSystem(double value, MeasurementSystem sourceSystem, MeasurementSystem targetSystem)
        {
            if (sourceSystem == targetSystem)
            {
                return value;
            }
            else
            {
                return TransformMeasurementSystemCore(value, sourceSystem, targetSystem);
            }
        }

        /// <summary>
        /// Formats a value based on the measurement unit defined in an derived class.
        /// </summary>
        /// <remarks>
        /// If the value is not a number, this method returns the unit text without a value.
        /// If the value is equal to one, the single-value text of the unit is returned. Otherwise
        /// the value is formatted with the multiple-value text of the unit.
        /// </remarks>
        /// <param name="value">The value to use in formatting the unit.</param>
        /// <param name="system">One of the enumeration values that indicates the measurement system.</param>
        /// <param name="useAbbreviation">Boolean value where true (default) returns the abbreviated unit text, and false returns the unit text.</param>
        /// <returns>A <see cref="String"/> that represents the measurement and unit.</returns>
        public virtual string FormatValue(double value, MeasurementSystem system, bool useAbbreviation = true)
        {
            // A NaN value is shown as unit text with no number. The multiple-value format is
            // filled with an empty string and trimmed, so "{0} ft" becomes "ft".
            if (double.IsNaN(value))
            {
                if (useAbbreviation)
                {
                    return string.Format(GetAbbreviatedUnitTextForMultipleValues(system), string.Empty).Trim();
                }
                else
                {
                    return string.Format(GetUnitTextForMultipleValues(system), string.Empty).Trim();
                }
            }
            // Only exactly 1.0 takes the single-value text, and that text has no number
            // placeholder. Values such as -1, 0 or 1.0000001 use the multiple-value format.
            if (value == 1.0)
            {
                if (useAbbreviation)
                {
                    return GetAbbreviatedUnitTextForSingleValue(system);
                }
                else
                {
                    return GetUnitTextForSingleValue(system);
                }
            }
            else
            {
                if (useAbbreviation)
                {
                    // string.Format here uses the current culture, so the decimal separator in the
                    // result follows the calling thread.
                    return string.Format(GetAbbreviatedUnitTextForMultipleValues(system), value);
                }
                else
                {
                    return string.Format(GetUnitTextForMultipleValues(system), value);
                }
            }
        }

        /// <summary>
        /// Converts in two steps through a common base. The source unit first maps its value to the
        /// base (meters for Length), then this unit maps the base value into targetSystem. For
        /// example, 1 mile on KilometerMile becomes 1609.344 base units, and MeterFoot turns that
        /// into 1609.344 in Metric.
        /// </summary>
        internal protected virtual double Convert(double sourceValue, MeasurementUnit sourceMeasurement, MeasurementSystem sourceSystem, MeasurementSystem targetSystem)
        {
            // The source unit's own ToGeneral is used, because the value is expressed in that
            // unit's factors, not in this unit's.
            double general = sourceMeasurement.ToGeneral(sourceValue, sourceSystem);
            return this.FromGeneral(general, targetSystem);
        }

        /// <summary>
        /// Gets a value indicating whether this instance and the specified object are equal.
        /// </summary>
        /// <param name="obj">An <see cref="Object"/> to compare with this instance.</param>
        /// <returns><b>True</b> if <i>obj</i> and this instance are the same type and represent
        /// the same value; otherwise, <b>false</b>.</returns>
        public sealed override bool Equals(object obj)
        {
            // A non-MeasurementUnit or null obj becomes null here, and the internal Equals returns
            // false for null.
            MeasurementUnit measurementUnit = obj as MeasurementUnit;
            return Equals(measurementUnit);
        }

        /// <summary>
        /// The base rule is that two units are equal when they are of the same runtime type.
        /// Derived classes may narrow this. GetHashCodeInternal must be overridden together with it
        /// so that equal units still hash alike.
        /// </summary>
        internal virtual bool Equals(MeasurementUnit other)
        {
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            // The reference check is a shortcut. The type comparison alone decides the base
            // result.
            return object.ReferenceEquals(this, other) || GetType() == other.GetType();
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public sealed override int GetHashCode()
        {
            // Sealed so that hashing always goes through the internal virtual, which keeps it
            // paired with the internal Equals.
            return GetHashCodeInternal();
        }

        internal virtual int GetHashCodeInternal()
        {
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Equality operator for the structure value type when comparing left to right for equality.
        /// </summary>
        /// <param name="left">A <see cref="MeasurementUnit">MeasurementUnit</see> to compare with right.</param>
        /// <param name="right">A <see cref="MeasurementUnit">MeasurementUnit</see> to compare with left.</param>
        /// <returns><b>True</b> if left and right are equal; otherwise, <b>false</b>.</returns>
        public static bool operator ==(MeasurementUnit left, MeasurementUnit right)
        {
            // Null checks come first so that neither operand's Equals is ever called on a null
            // reference. Two nulls compare equal.
            if (object.ReferenceEquals(left, null))
            {
                return object.ReferenceEquals(right, null);
            }
            if (object.ReferenceEquals(right, null))
            {
                return false;
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Inequality operator for the structure value type when comparing left to right for equality.
        /// </summary>
        /// <param name="left">A <see cref="MeasurementUnit">MeasurementUnit</see> to compare with right.</param>
        /// <param name="right">A <see cref="MeasurementUnit">MeasurementUnit</see> to compare with left.</param>
        /// <returns><b>True</b> if left and right are not equal; otherwise, <b>false</b>.</returns>
        public static bool operator !=(MeasurementUnit left, MeasurementUnit right)
        {
            // Mirrors operator == exactly. Keep both in step when changing null handling.
            if (object.ReferenceEquals(left, null))
            {
                return !object.ReferenceEquals(right, null);
            }
            if (object.ReferenceEquals(right, null))
            {
                return true;
            }
            return !left.Equals(right);
        }
    }
}
