using System;
using System.IO;
using System.Linq;
using Parser = Utils.OlsonDatabaseParser.OlsonDatabaseParser;
using Utils.OlsonDatabaseParser.Extensions;
using Xunit;

namespace Utils.Tests
{
    public class OlsonDatabaseParserTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "OlsonDatabaseParserTests-" + Guid.NewGuid().ToString("N"));

        // The European rules as the tz database writes them (the 1977-1978 end rules left out).
        private const string Europe =
            "# Rule\tNAME\tFROM\tTO\t-\tIN\tON\tAT\tSAVE\tLETTER/S\n" +
            "Rule\tEU\t1977\t1980\t-\tApr\tSun>=1\t 1:00u\t1:00\tS\n" +
            "Rule\tEU\t1979\t1995\t-\tSep\tlastSun\t 1:00u\t0\t-\n" +
            "Rule\tEU\t1981\tmax\t-\tMar\tlastSun\t 1:00u\t1:00\tS\n" +
            "Rule\tEU\t1996\tmax\t-\tOct\tlastSun\t 1:00u\t0\t-\n" +
            "Zone\tEurope/Berlin\t0:53:28 -\tLMT\t1893 Apr\n" +
            "\t\t\t1:00\tEU\tCE%sT\n" +
            "Link\tEurope/Berlin\tEurope/Busingen\n";

        private const string Asia =
            "Zone\tAsia/Tokyo\t9:18:59\t-\tLMT\t1887 Dec 31 15:00u\n" +
            "\t\t\t9:00\t-\tJ%sT\n" +
            "Zone\tAsia/Kolkata\t5:30\t-\tIST\n" +
            "Rule\tAU\t2008\tmax\t-\tApr\tSun>=1\t2:00s\t0\tS\n" +
            "Rule\tAU\t2008\tmax\t-\tOct\tSun>=1\t2:00s\t1:00\tD\n" +
            "Zone\tAustralia/Adelaide\t9:30\tAU\tAC%sT\n";

        public OlsonDatabaseParserTests()
        {
            Directory.CreateDirectory(_dir);
            File.WriteAllText(Path.Combine(_dir, "europe"), Europe);
            File.WriteAllText(Path.Combine(_dir, "asia"), Asia);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ZonesShiftByTheirCurrentOffsetAndDaylightRules()
        {
            var zones = new Parser(_dir).GetTimeZones().ToList();

            Assert.Equal(new[] { "Asia/Kolkata", "Asia/Tokyo", "Australia/Adelaide", "Europe/Berlin" }, zones.Select(z => z.Id));
            var berlin = zones.Single(z => z.Id == "Europe/Berlin");
            var tokyo = zones.Single(z => z.Id == "Asia/Tokyo");
            var kolkata = zones.Single(z => z.Id == "Asia/Kolkata");

            Assert.Equal(new DateTime(2020, 7, 1, 14, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2020, 7, 1, 12, 0, 0), berlin));
            Assert.Equal(new DateTime(2020, 1, 15, 13, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2020, 1, 15, 12, 0, 0), berlin));
            // Before 1996 saving ended in September.
            Assert.Equal(new DateTime(1990, 10, 10, 13, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1990, 10, 10, 12, 0, 0), berlin));
            Assert.Equal(new DateTime(2020, 7, 1, 21, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2020, 7, 1, 12, 0, 0), tokyo));
            Assert.Empty(tokyo.GetAdjustmentRules());
            Assert.Equal(new TimeSpan(5, 30, 0), kolkata.BaseUtcOffset);
        }

        [Fact]
        public void DaylightDatesOfAYearAreTheLocalTransitionTimes()
        {
            var zones = new Parser(_dir).GetTimeZones().ToList();

            var berlin2020 = zones.Single(z => z.Id == "Europe/Berlin").GetDaylightSavingStartEndDateForYear(2020);
            Assert.Equal(new DateTime(2020, 3, 29, 2, 0, 0), berlin2020.Item1);
            Assert.Equal(new DateTime(2020, 10, 25, 3, 0, 0), berlin2020.Item2);

            // South of the equator saving ends in April and starts in October; 2:00s is standard
            // time, so saving ends at 3:00 daylight time.
            var adelaide2020 = zones.Single(z => z.Id == "Australia/Adelaide").GetDaylightSavingStartEndDateForYear(2020);
            Assert.Equal(new DateTime(2020, 10, 4, 2, 0, 0), adelaide2020.Item1);
            Assert.Equal(new DateTime(2020, 4, 5, 3, 0, 0), adelaide2020.Item2);

            var berlin1972 = zones.Single(z => z.Id == "Europe/Berlin").GetDaylightSavingStartEndDateForYear(1972);
            Assert.Null(berlin1972.Item1);
            Assert.Null(zones.Single(z => z.Id == "Asia/Tokyo").GetDaylightSavingStartEndDateForYear(2020).Item2);
        }

        [Fact]
        public void SystemZoneNamesMapToTheirOlsonZone()
        {
            var parser = new Parser(_dir);

            Assert.Equal("Europe/Berlin", parser.GetOlsonTimeZoneByStandardName("Europe/Berlin"));
            Assert.Equal("Europe/Berlin", parser.GetOlsonTimeZoneByStandardName("Europe/Busingen"));

            File.WriteAllText(Path.Combine(_dir, "windowsZones.xml"),
                "<supplementalData><windowsZones><mapTimezones>" +
                "<mapZone other=\"Tokyo Standard Time\" territory=\"001\" type=\"Asia/Tokyo\"/>" +
                "</mapTimezones></windowsZones></supplementalData>");
            Assert.Equal("Asia/Tokyo", new Parser(_dir).GetOlsonTimeZoneByStandardName("Tokyo Standard Time"));
        }
    }
}
