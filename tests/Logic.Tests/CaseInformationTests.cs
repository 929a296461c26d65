using System;
using System.IO;
using System.Linq;
using Data;
using Logic.Services.CaseInformation;
using Logic.Services.Project;
using Logic.Services.RecentFiles;
using Microsoft.Practices.Prism.Events;
using Services.Application;
using Services.Configuration;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace Logic.Tests
{
    [Collection("Program")]
    public class CaseInformationTests
    {
        [Fact]
        public void CaseFieldsReachTheRecentFilesEntryAndComeBackUnswappedOnReopen()
        {
            // The settings file, which keeps the recent files, is the run's (ProgramFolder).
            var root = Path.Combine(Path.GetTempPath(), "logic-case-" + Guid.NewGuid().ToString("N"));
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            CaseInformationService.Initialize();

            var path = Path.Combine(root, "phone.ufd");
            Func<ProjectState> open = () =>
            {
                var project = new ProjectState(Guid.NewGuid()) { FilePath = path, Name = "Phone", DeviceFullName = "Phone" };
                ProjectService.NewProjectLoaded(project);
                return project;
            };
            Func<ProjectState, string, AdditionalFieldConfiglet> field = (p, name) => p.CaseInformationFields.Single(f => f.Name == name);

            var first = open();
            field(first, CaseInformationService.CaseName).DefaultValue = "Burglary";
            field(first, CaseInformationService.EvidenceNumber).DefaultValue = "E-17";
            field(first, CaseInformationService.CaseNumber).DefaultValue = "C-5";

            var entry = RecentFilesService.GetRecentFiles().Single(rf => rf.Path == path);
            Assert.Equal(new[] { "C-5", "Burglary", "E-17" }, new[] { entry.CaseNumber, entry.CaseName, entry.EvidenceNumber });

            var reopened = open();
            Assert.Equal("Burglary", field(reopened, CaseInformationService.CaseName).DefaultValue);
            Assert.Equal("E-17", field(reopened, CaseInformationService.EvidenceNumber).DefaultValue);
            Assert.Equal("Burglary", CaseInformationService.GetCaseName(reopened));
            Assert.Equal("E-17", CaseInformationService.GetEvidenceNumber(reopened));
        }
    }
}
