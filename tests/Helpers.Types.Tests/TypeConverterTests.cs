using System.ComponentModel;
using Helpers.Types;
using Xunit;

namespace Helpers.Types.Tests
{
    public class TypeConverterTests
    {
        private static T RoundTrip<T>(T value)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            string text = converter.ConvertToInvariantString(value);
            return (T)converter.ConvertFromInvariantString(text);
        }

        [Fact]
        public void EachValueTurnsIntoItsStringFormAndBack()
        {
            ImageData image = new ImageData { Path = @"C:\logo.png" };
            HtmlData html = new HtmlData { Html = "<HTML><BODY><p>x</p></BODY></HTML>" };
            DefaultReportPathData reportPath = new DefaultReportPathData { Path = @"D:\Reports" };

            Assert.Equal(image, RoundTrip(image));
            Assert.Equal(html, RoundTrip(html));
            Assert.Equal(reportPath.Path, RoundTrip(reportPath).Path);
        }

        [Fact]
        public void FontDataKeepsItsThreePartsAndMissingOnes()
        {
            FontData font = new FontData { Name = "Arial", FontRegularPath = "arial.ttf" };
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(FontData));

            Assert.Equal("Arial|arial.ttf|NULL", converter.ConvertToInvariantString(font));
            FontData back = RoundTrip(font);
            Assert.Equal(font, back);
            Assert.Null(back.FontBoldPath);
        }
    }
}
