/*
 * Holds a number together with the unit and measurement system it is expressed in, and never
 * changes after construction. Conversion and arithmetic run through Convert: the right operand is
 * turned into the left operand's unit and system, and the result always takes the left operand's
 * unit and system. Units with different ID values cannot be mixed and raise
 * InvalidOperationException. Equality compares the stored fields exactly, with no conversion, so
 * one kilometre and the same distance held in miles are not equal.
 */
namespace Measurement
{
    using System;

    /// <summary>
    /// Provides an immutable representation of a value of a particular measurement and unit.
    /// </summary>
    public sealed class MeasuredValue
    {
        /// <summary>
        /// The value of the measurement.
        /// </summary>
        private readonly double _value;

        /// <summary>
        /// The unit in which this measurement is expressed.
        /// </summary>
        private readonly MeasurementUnit _unit;

        /// <summary>
        /// The system the value is read in; together with _unit it fixes what the number means.
        /// </summary>
        private readonly MeasurementSystem _system;

        public MeasuredValue(double value, MeasurementUnit unit, MeasurementSystem system)
        {
            // Only the unit is checked; any double, including NaN or infinity, is accepted as the
            // value.
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            _value = value;
            _unit = unit;
            _system = system;
        }

        /// <summary>
        /// Gets the value without the associated unit.
        /// </summary>
        public double Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the unit of the measurement.
        /// </summary>
        public MeasurementUnit Unit
        {
            get { return _unit; }
        }

        public MeasurementSystem System
        {
            get { return _system; }
        }

        public MeasuredValue Convert(MeasurementUnit newUnit, MeasurementSystem newSystem)
        {
            if (newUnit == null)
            {
                throw new ArgumentNullException("newUnit");
            }
            // Units sharing an ID, such as two Length instances, may be converted between even
            // when they are different instances.
            if (newUnit.ID != _unit.ID)
            {
                throw new InvalidOperationException("Cannot convert value from one unit type to another.");
            }
            else if (_unit == newUnit && _system == newSystem)
            {
                // Returns the same instance, which is harmless because the type is immutable.
                return this;
            }
            else
            {
                // The new unit converts by taking the old value to the general base through the
                // old unit, then out through itself. For example, 1 in the Us system of
                // KilometerMile becomes 1 × 1.609344 × 1000 = 1609.344 metres, then / 1000 =
                // 1.609344 in the Metric system.
                return new MeasuredValue(newUnit.Convert(_value, _unit, _system, newSystem), newUnit, newSystem);
            }
        }

        public bool Equals(MeasuredValue other)
        {
            if (other == null)
            {
                return false;
            }

            // Exact double comparison, and the unit is compared with MeasurementUnit's ==
            // operator.
            return _value == other._value && _unit == other._unit && _system == other._system;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as MeasuredValue);
        }

        public override int GetHashCode()
        {
            // The unit's part comes from its GetHashCodeInternal override.
            return _value.GetHashCode() ^ _unit.GetHashCode() ^ _system.GetHashCode();
        }

        public override string ToString()
        {
            // Uses FormatValue's default, which is the abbreviated text.
            return _unit.FormatValue(_value, _system);
        }

        public static bool operator ==(MeasuredValue left, MeasuredValue right)
        {
            if (object.ReferenceEquals(left, null))
            {
                return object.ReferenceEquals(right, null);
            }
            else
            {
                return left.Equals(right);
            }
        }

        public static bool operator !=(MeasuredValue left, MeasuredValue right)
        {
            if (object.ReferenceEquals(left, null))
            {
                return !object.ReferenceEquals(right, null);
            }
            else
            {
                return !left.Equals(right);
            }
        }

        public static bool operator <(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            // All four comparisons throw ArgumentNullException through ConvertRight when either
            // side is null, unlike == and !=.
            return left._value < convertedRight._value;
        }

        public static bool operator <=(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            return left._value <= convertedRight._value;
        }

        public static bool operator >(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            return left._value > convertedRight._value;
        }

        public static bool operator >=(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            return left._value >= convertedRight._value;
        }

        public static MeasuredValue operator +(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            // For example, 1 km (KilometerMile, Metric) + 1 mile (KilometerMile, Us) gives
            // 2.609344 km.
            return new MeasuredValue(left._value + convertedRight._value, left._unit, left._system);
        }

        public static MeasuredValue operator -(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            return new MeasuredValue(left._value - convertedRight._value, left._unit, left._system);
        }

        public static MeasuredValue operator *(MeasuredValue left, MeasuredValue right)
        {
            var convertedRight = ConvertRight(left, right);
            // The product keeps the left unit as it is; no squared unit is produced.
            return new MeasuredValue(left._value * convertedRight._value, left._unit, left._system);
        }

        public static MeasuredValue operator /(MeasuredValue dividend, MeasuredValue divisor)
        {
            if (dividend == null)
            {
                throw new ArgumentNullException("dividend");
            }
            if (divisor == null)
            {
                throw new ArgumentNullException("divisor");
            }
            var convertedDivisor = ConvertRight(dividend, divisor);
            // A zero divisor produces infinity or NaN by double arithmetic rather than an
            // exception.
            return new MeasuredValue(dividend._value / convertedDivisor._value, dividend._unit, dividend._system);
        }

        public static MeasuredValue operator %(MeasuredValue dividend, MeasuredValue divisor)
        {
            if (dividend == null)
            {
                throw new ArgumentNullException("dividend");
            }
            if (divisor == null)
            {
                throw new ArgumentNullException("divisor");
            }
            var convertedDivisor = ConvertRight(dividend, divisor);
            return new MeasuredValue(dividend._value % convertedDivisor._value, dividend._unit, dividend._system);
        }

        public static MeasuredValue operator +(MeasuredValue value)
        {
            // Returns the operand itself, so a null operand passes through without an exception.
            return value;
        }

        public static MeasuredValue operator -(MeasuredValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return new MeasuredValue(-value._value, value._unit, value._system);
        }

        private static MeasuredValue ConvertRight(MeasuredValue left, MeasuredValue right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }
            // Every binary operator relies on this to bring both operands to a common unit and
            // system before combining the raw values.
            return right.Convert(left._unit, left._system);
        }
    }
}
