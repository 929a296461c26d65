using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading;
using Common.Utils;
using WPFComponents.DecodingTool.UI.Extensions;
using Xunit;

namespace WPFComponents.Tests
{
    public class UtilitiesTests
    {
        public string Title { get; set; }

        public int Count { get; set; }

        public string Field;

        [Fact]
        public void ByteSizesAreShownInTheLargestBinaryUnitThatKeepsOneOrMore()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("1023 bytes", FileUtilities.FormatByteSize(1023));
                Assert.Equal("1 KB", FileUtilities.FormatByteSize(1024));
                Assert.Equal("1.5 KB", FileUtilities.FormatByteSize(1536));
                Assert.Equal("2.33 GB", FileUtilities.FormatByteSize(2500000000));
                Assert.Equal("-2048 bytes", FileUtilities.FormatByteSize(-2048));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheCommandNameIsThePropertyTheExpressionReads()
        {
            Assert.Equal("Title", ((Expression<Func<object>>)(() => Title)).ExtractPropertyName());
            // A value-type property is boxed: the expression wraps the read in a conversion.
            Assert.Equal("Count", ((Expression<Func<object>>)(() => Count)).ExtractPropertyName());
            Assert.Throws<ArgumentException>(() => ((Expression<Func<object>>)(() => Field)).ExtractPropertyName());
        }
    }
}
