using System;
using System.Globalization;
using System.Threading;
using Measurement;
using Xunit;

namespace Measurement.Tests
{
    public class MeasurementTests
    {
        public MeasurementTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void Convert_GoesThroughMetersAcrossUnitsAndSystems()
        {
            MeasuredValue twoMiles = new MeasuredValue(2, Length.KilometerMile, MeasurementSystem.Us);

            Assert.Equal(3218.688, twoMiles.Convert(Length.MeterFoot, MeasurementSystem.Metric).Value, 6);
            Assert.Equal(10560, twoMiles.Convert(Length.MeterFoot, MeasurementSystem.Us).Value, 6);
            Assert.Equal(3.218688, twoMiles.Convert(Length.KilometerMile, MeasurementSystem.Metric).Value, 9);
            Assert.Same(twoMiles, twoMiles.Convert(Length.KilometerMile, MeasurementSystem.Us));
        }

        [Fact]
        public void FormatValue_PicksSingleMultipleAndUnitOnlyTexts()
        {
            Assert.Equal("m", Length.MeterFoot.FormatValue(1, MeasurementSystem.Metric));
            Assert.Equal("2.5 m", Length.MeterFoot.FormatValue(2.5, MeasurementSystem.Metric));
            Assert.Equal("2.5 feet", Length.MeterFoot.FormatValue(2.5, MeasurementSystem.Us, false));
            Assert.Equal("mile", Length.KilometerMile.FormatValue(1, MeasurementSystem.Us, false));
            Assert.Equal("yd", Length.MeterYard.FormatValue(double.NaN, MeasurementSystem.Us));
            Assert.Equal("3 km", new MeasuredValue(3, Length.KilometerMile, MeasurementSystem.Metric).ToString());
            Assert.Equal("US", MeasurementHelper.GetMeasurementSystemName(MeasurementSystem.Us));
        }

        [Fact]
        public void Arithmetic_ConvertsTheRightOperandIntoTheLeftUnit()
        {
            MeasuredValue meter = new MeasuredValue(1, Length.MeterFoot, MeasurementSystem.Metric);
            MeasuredValue foot = new MeasuredValue(1, Length.MeterFoot, MeasurementSystem.Us);

            MeasuredValue sum = meter + foot;
            Assert.Equal(1.3048, sum.Value, 9);
            Assert.Equal(MeasurementSystem.Metric, sum.System);
            Assert.Equal(0.6952, (meter - foot).Value, 9);
            Assert.Equal(-1, (-meter).Value);
            Assert.True(foot < meter);
            Assert.True(new MeasuredValue(1, Length.KilometerMile, MeasurementSystem.Us) > new MeasuredValue(1, Length.KilometerMile, MeasurementSystem.Metric));
            Assert.False(meter == new MeasuredValue(3.280839895, Length.MeterFoot, MeasurementSystem.Us));
            Assert.True(meter == new MeasuredValue(1, Length.MeterFoot, MeasurementSystem.Metric));
            Assert.Throws<ArgumentNullException>(() => meter / null);
        }
    }
}
