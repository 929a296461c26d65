using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using Zalvetor.LegacyPlugins.Plugins;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Zalvetor.LegacyPlugins.Values;

namespace Zalvetor.LegacyPlugins.Tests
{
    public class PluginsTests
    {
        private static readonly DateTime Sample = new DateTime(2014, 3, 15, 9, 30, 5);

        private static byte[] Hex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// A buffer of the fill byte with each "offset:hex" item written at its offset.
        /// </summary>
        private static byte[] Data(byte fill, int size, params string[] items)
        {
            var buffer = Enumerable.Repeat(fill, size).ToArray();
            foreach (var item in items)
            {
                var parts = item.Split(':');
                var bytes = Hex(parts[1]);
                Array.Copy(bytes, 0, buffer, int.Parse(parts[0]), bytes.Length);
            }
            return buffer;
        }

        /// <summary>
        /// Gives the bytes to the displayer and reads its value property, as the values view does.
        /// </summary>
        private static string Show(IValueDisplayer displayer, string hex, int selectionLength)
        {
            displayer.UpdateValue(Hex(hex), selectionLength);
            var property = displayer.GetType().GetProperties()
                .Single(p => p.IsDefined(typeof(ValuePropertyAttribute), false));
            return (string)property.GetValue(displayer, null);
        }

        public static IEnumerable<object[]> DateDisplayers()
        {
            yield return new object[] { new DateValuePlugin7(), "80510100", new DateTime(1980, 1, 7).ToString() };
            yield return new object[] { new DateValuePlugin7(), "805101", null };
            yield return new object[] { new DateValuePlugin8(), "87a3c57d", new DateTime(2012, 5, 20, 14, 7, 0).ToString() };
            // Read little-endian this is no date, so the big-endian reading is shown.
            yield return new object[] { new DateValuePlugin8(), "7dc5a387", new DateTime(2012, 5, 20, 14, 7, 0).ToString() };
            yield return new object[] { new DateValuePlugin9(), "0e030f091e05", Sample.ToString() };
            yield return new object[] { new DateValuePlugin9(), "0e0d0f091e05", null };
            yield return new object[] { new DateValuePlugin10(), "36383536373233363500", new DateTime(2010, 3, 15, 8, 30, 45).ToString() };
            yield return new object[] { new DateValuePlugin11(), "0133511b00016b4d", Sample.ToString() };
            yield return new object[] { new DateValuePlugin14(), "413051900350", Sample.ToString() };
            yield return new object[] { new DateValuePlugin14(), "4130519003", null };
            yield return new object[] { new MillisecondsUnixEpochValue(), "0132bf5aee00", new DateTime(2011, 10, 1, 12, 0, 0).ToString("g") };
        }

        [Theory]
        [MemberData(nameof(DateDisplayers))]
        public void DateDisplayers_ShowTheDateOrNothing(IValueDisplayer displayer, string hex, string expected)
        {
            Assert.Equal(expected, Show(displayer, hex, hex.Length / 2));
        }

        [Theory]
        [InlineData(typeof(NumberValuePlugin1), "0b917952103254f6", 8, "+97250123456")]
        [InlineData(typeof(NumberValuePlugin1), "04812a43ffff", 6, "0234")]
        [InlineData(typeof(NumberValuePlugin1), "0b857952103254f6", 8, null)]
        [InlineData(typeof(NumberValuePlugin2), "07917952103254f6", 8, "+97250123456")]
        [InlineData(typeof(NumberValuePlugin2), "07917952103b54f6", 8, null)]
        [InlineData(typeof(NumberValuePlugin12), "2143f5", 3, "12345")]
        [InlineData(typeof(NumberValuePlugin12), "2143f5", 0, null)]
        public void NumberDisplayers_ShowTheNumberOrNothing(Type displayerType, string hex, int selectionLength, string expected)
        {
            Assert.Equal(expected, Show((IValueDisplayer)Activator.CreateInstance(displayerType), hex, selectionLength));
        }

        public static IEnumerable<object[]> Searches()
        {
            var range = new DatesRangeSearchConfiguration { MinDate = new DateTime(2000, 1, 1), MaxDate = new DateTime(2020, 1, 1) };

            // Only the first number passes the Luhn check.
            yield return new object[] { new ICCIDSearchPlugin10(), new SampleConfiguration1 { Number = "" },
                Data(0xFF, 40, "5:987902214365870921f5", "20:987902214365870921f4"),
                new[] { "5/10/8997201234567890125" } };
            // The second number has a nibble above 0xA.
            yield return new object[] { new SMSPDUNumberSearchPlugin5(), new SampleConfiguration3 { Number = "" },
                Data(0xFF, 40, "3:0b917952103254f6", "20:048121b3"),
                new[] { "3/8/+97250123456" } };
            // The second date falls in 2025.
            yield return new object[] { new SMSPDUDateSearchPlugin3(), range,
                Data(0xFF, 32, "4:413051900350", "16:524051900350"),
                new[] { "4/6/" + Sample } };
            // Whole bytes, then shifted by one nibble; the third ends in 6.
            yield return new object[] { new ReverseNibbleNumberSearchPlugin11(), new SampleConfiguration2 { Nibbles = "12345" },
                Data(0xFF, 32, "2:2143f5", "10:1f3254", "20:2143f6"),
                new[] { "2/3/12345", "10/3/12345" } };
            // The second date falls in 1990.
            yield return new object[] { new UnixEpochSearch(), range,
                Data(0x00, 32, "5:00376c4d", "15:809d9e25"),
                new[] { "5/4/" + new DateTime(2011, 3, 1) } };
            yield return new object[] { new MillisecondsUnixEpochSearch(), range,
                Data(0x00, 32, "5:0132bf5aee00", "18:0092f3973c00"),
                new[] { "5/6/" + new DateTime(2011, 10, 1, 12, 0, 0) } };
        }

        [Theory]
        [MemberData(nameof(Searches))]
        public void SearchPlugins_FindTheirItemsAtTheirOffsets(ISearchProvider provider, object configuration, byte[] buffer, string[] expected)
        {
            // The configuration goes into the marked field, as the search dialog does.
            provider.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(f => f.IsDefined(typeof(SearchConfigurationInstanceAttribute), false))
                .SetValue(provider, configuration);
            provider.Init();

            var results = new SearchResultCollection();
            provider.Search(buffer, buffer.Length, 0, 0, results);

            Assert.Equal(expected, results.Select(r => r.Offset + "/" + r.Length + "/" + r.Value));
        }
    }
}
