using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Zalvetor.Common.Services.Common;
using Zalvetor.Common.Services.Common.Zip;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;
using log4net.Appender;
using Services.Logger;
using Services.Trace;
using WPFComponents.Commands.Triggers.Base;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Zips the program's log files, optionally with the system information after the user
    /// agrees, and opens the folder holding the zip. The logs are the folders of the log files
    /// the log configuration writes.
    /// </summary>
    class ZipLogsCommandTrigger : BaseCommandTrigger
    {
        private readonly bool _includeSystemInfo;

        public ZipLogsCommandTrigger(bool includeSystemInfo)
        {
            _includeSystemInfo = includeSystemInfo;
        }

        public override void Execute(object parameter)
        {
            if (_includeSystemInfo &&
                MessageBox.Show(ResourceService.GetString("ZipLogFilesWIthSystemInfoUserPrompt"),
                                ResourceService.GetString("ZipLogFilesWIthSystemInfoUserPromptTitle"),
                                MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            var service = ServiceManager.Get<ILogCompressService>() ?? new LogCompressService(new ZipService());
            var application = ServiceManager.Get<global::Services.Application.ApplicationService>();
            var applicationName = application != null ? application.Product : null;
            var locations = log4net.LogManager.GetAllRepositories()
                                  .SelectMany(r => r.GetAppenders())
                                  .OfType<FileAppender>()
                                  .Where(a => !string.IsNullOrEmpty(a.File))
                                  .Select(a => Path.GetDirectoryName(a.File))
                                  .Distinct(StringComparer.OrdinalIgnoreCase)
                                  .Select(d => (ICompressLocation)new CompressLocation(d, string.IsNullOrWhiteSpace(applicationName) ? "Logs" : applicationName))
                                  .ToList();

            Task.Factory.StartNew(() => service.SaveLogFiles(locations, _includeSystemInfo, true))
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        TraceService.Trace(TraceLevel.Error, "An error occured while saving log files.");
                        ServiceLog.Error(t.Exception);
                    }
                });
        }
    }
}
