using System;
using System.IO;
using Services.Logger;
using Xunit;

namespace Services.Logger.Tests
{
    public class ServiceLogTests
    {
        // Writes a log4net configuration naming a log file in a new temp folder, sets it as App does
        // (the configuration file is deleted right after) and answers the log file's path.
        private static string Configure()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ServiceLogTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logPath = Path.Combine(dir, "program.log");
            string configPath = Path.Combine(dir, "log4net.config");
            File.WriteAllText(configPath,
                "<log4net>" +
                "  <appender name=\"File\" type=\"log4net.Appender.FileAppender\">" +
                "    <file value=\"" + logPath + "\" />" +
                "    <layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%level %logger %message%newline\" /></layout>" +
                "  </appender>" +
                "  <root><level value=\"INFO\" /><appender-ref ref=\"File\" /></root>" +
                "</log4net>");
            ServiceLog.SetConfigurationFile(configPath);
            File.Delete(configPath);
            return logPath;
        }

        private static string Read(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void Info_IsWrittenToTheFileTheConfigurationNames_UnderTheComponentName()
        {
            string logPath = Configure();
            ServiceLog.SetComponentName("UFR");

            ServiceLog.Info("{0}={1}", "PATH", "/usr/bin");
            ServiceLog.Debug("below the configured level");

            string log = Read(logPath);
            Assert.Contains("INFO UFR PATH=/usr/bin", log);
            Assert.DoesNotContain("below the configured level", log);
        }

        [Fact]
        public void Error_WritesExceptionsAndMessagesWithoutArgumentsAsGiven()
        {
            string logPath = Configure();

            ServiceLog.Error(new InvalidOperationException("disk gone"));
            ServiceLog.Error("CM/ RM: {not a format}");
            ServiceLog.Fatal(null);

            string log = Read(logPath);
            Assert.Contains("ERROR", log);
            Assert.Contains("disk gone", log);
            Assert.Contains("System.InvalidOperationException", log);
            Assert.Contains("CM/ RM: {not a format}", log);
            Assert.Contains("FATAL", log);
        }
    }
}
