using System;
using System.Linq;
using System.Text;
using WPFComponents.DecodingTool.Logic.Decoding;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.Logic.Decoding.Models;
using Xunit;

namespace WPFComponents.Tests
{
    public class DecodingFunctionCatalogTests
    {
        private class UnixTime : DecodingFunction
        {
            public UnixTime(IExpressionDescriptor descriptor) : base(descriptor)
            {
            }

            public override string Evaluate(params string[] parameters)
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(long.Parse(parameters[0])).ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        private class Hex : DecodingFunction
        {
            public Hex(IExpressionDescriptor descriptor) : base(descriptor)
            {
            }

            public override string Evaluate(params string[] parameters)
            {
                return BitConverter.ToString(Encoding.UTF8.GetBytes(parameters[0]));
            }
        }

        private class Join : DecodingFunction
        {
            public Join(IExpressionDescriptor descriptor) : base(descriptor)
            {
            }

            public override string Evaluate(params string[] parameters)
            {
                return string.Concat(parameters);
            }
        }

        private static ParameterDescriptor Input(DecodingType type)
        {
            return new ParameterDescriptor(type, false, "value", "the value");
        }

        private static FunctionDescriptor<T> Function<T>(Func<IExpressionDescriptor, T> creator, string name, params ParameterDescriptor[] inputs) where T : IDecodingExpression
        {
            return new FunctionDescriptor<T>(creator, new PropertyDescriptor<T>[0], inputs, Input(DecodingType.String), name, name);
        }

        [Fact]
        public void TheCatalogListsItsFunctionsAndOffersThoseThatDecodeOneValueOfAColumnsTypeForPreview()
        {
            var unixTime = Function(d => new UnixTime(d), "Unix time", Input(DecodingType.Long | DecodingType.Int));
            var hex = Function(d => new Hex(d), "Hex", Input(DecodingType.String | DecodingType.ByteArray));
            var join = Function(d => new Join(d), "Join", Input(DecodingType.Any), Input(DecodingType.Any));
            var catalog = new DecodingFunctionCatalog(new IExpressionDescriptor[] { unixTime, hex, join });

            Assert.Equal(new[] { "Unix time", "Hex", "Join" }, catalog.GetDecodingFunctionDescriptors().Select(d => d.DisplayName));

            Assert.True(catalog.HasDecodingTypeForDataType("INTEGER"));
            var preview = catalog.GetDecodingFunctionsForPreview(catalog.GetDecodingTypeForDataType("INTEGER")).ToList();
            Assert.Equal(new[] { "Unix time" }, preview.Select(f => f.Descriptor.DisplayName));
            Assert.Equal("2009-02-13 23:31:30", preview.Single().Evaluate("1234567890"));

            preview = catalog.GetDecodingFunctionsForPreview(catalog.GetDecodingTypeForDataType("TEXT")).ToList();
            Assert.Equal(new[] { "Hex" }, preview.Select(f => f.Descriptor.DisplayName));
            Assert.Empty(catalog.GetDecodingFunctionsForPreview(DecodingType.Double));
        }

        [Fact]
        public void ADeclaredColumnTypeGetsItsDecodingTypeBySQLiteAffinity()
        {
            var catalog = new DecodingFunctionCatalog(new IExpressionDescriptor[0]);

            Assert.Equal(DecodingType.Long, catalog.GetDecodingTypeForDataType("unsigned big int"));
            // INT is looked for first, as SQLite does: its own example CHARINT has INTEGER affinity.
            Assert.Equal(DecodingType.Long, catalog.GetDecodingTypeForDataType("CHARINT"));
            Assert.Equal(DecodingType.String, catalog.GetDecodingTypeForDataType("VARCHAR(255)"));
            Assert.Equal(DecodingType.ByteArray, catalog.GetDecodingTypeForDataType("BLOB"));
            Assert.Equal(DecodingType.Double, catalog.GetDecodingTypeForDataType("DOUBLE PRECISION"));
            Assert.Equal(DecodingType.Decimal, catalog.GetDecodingTypeForDataType("DATETIME"));
            Assert.False(catalog.HasDecodingTypeForDataType(""));
            Assert.Throws<ArgumentException>(() => catalog.GetDecodingTypeForDataType(null));
        }
    }
}
