using System;
using System.Collections.Generic;

using Logic.Services.Project;
using Infrastructure.Events.Project;
using Logic.Services.RecentFiles;
using Services.Configuration;
using System.Linq;
using Logic.Sessions;
using Data;

namespace Logic.Services.CaseInformation
{
    /// <summary>
    /// Keeps the four system case-information fields of each loaded project in step with its
    /// recent-files entry, and forwards their changes as a single static event.
    /// </summary>
    public static class CaseInformationService
    {
        /// <summary>
        /// These constants serve as both Name and LocalizedKey of the system fields, so renaming
        /// one changes how existing projects are matched on load.
        /// </summary>
        public const string CaseNumber = "ReportTemplateCaseNumber";
        public const string CaseName = "ReportTemplateCaseName";
        public const string EvidenceNumber = "ReportTemplateEvidenceNumber";
        public const string Notes = "ReportTemplateNotes";

        #region Event Raising

        public static event EventHandler<ProjectStateEventArgs> ProjectCaseInformationChanged;

        public static void InvokeProjectCaseInformationChanged(ProjectStateEventArgs e)
        {
            if (ProjectCaseInformationChanged != null)
            {
                // The sender is always null because the event is static.
                ProjectCaseInformationChanged(null, e);
            }
        } 

        #endregion

        /// <summary>
        /// Maintains a list of the project case information fields changes made by the user
        /// </summary>
        private static readonly Dictionary<ProjectState, ProjectHandler> Projects = new Dictionary<ProjectState,ProjectHandler>();

        public static void Initialize()
        {
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
        }

        /// <summary>
        /// Adss 4 fields into case information, if they dont exists.
        /// the fields are: 
        /// * Case Number
        /// * Case Name
        /// * Evidance Number
        /// * Notes (multiple lines)
        /// </summary>
        private static void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            // get deafult fields
            foreach (var field in GetDefaults(e.ProjectState))
            {
                // The loop variable is copied before the lambda captures it, because under C# 4 a
                // foreach variable is one variable shared by all iterations.
                var current = field;
                // check if the additional filed already exsits,
                // based on key or type
                if (!e.ProjectState.CaseInformationFields.Any(c =>
                                                          (c.FieldType != AdditionalFieldType.String) &&
                                                          c.FieldType == current.FieldType ||
                                                          c.Name == current.Name))
                {
                    // A default is skipped if the project already has a non-String field of the
                    // same type, or any field with the same name. A user's String field can block
                    // a default only by name, never by type.
                    e.ProjectState.CaseInformationFields.Add(field);
                }
            }

            // The handler is created after the defaults are added; it takes them up and writes the
            // recent-files entry with them.
            var projectHandler = new ProjectHandler(e.ProjectState);

            // save the project_handler
            Projects[e.ProjectState] = projectHandler;

            projectHandler.ProjectCaseInformationChanged += ProjectHandlerProjectCaseInformationChanged;

            // invoke the on the first
            InvokeProjectCaseInformationChanged(new ProjectStateEventArgs(e.ProjectState));
        }

        /// <summary>
        /// The project is marked dirty before the static event is raised, so listeners already see
        /// it as needing a save.
        /// </summary>
        private static void ProjectHandlerProjectCaseInformationChanged(object sender, ProjectStateEventArgs e)
        {
            SessionService.AddDirtyProject(e.Project);

            InvokeProjectCaseInformationChanged(e);
        }

        private static void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            // Closing a project that was never registered here does nothing.
            if (Projects.ContainsKey(e.ProjectState))
            {
                var projectHandler = Projects[e.ProjectState];

                // The event is detached before disposal, so a late change cannot mark a closed
                // project dirty.
                projectHandler.ProjectCaseInformationChanged -= ProjectHandlerProjectCaseInformationChanged;

                projectHandler.Dispose();

                Projects.Remove(e.ProjectState);
            }
        }

        /// <summary>
        /// Gets the default additional field configlets for project state based on 
        /// project state recent file object
        /// </summary>
        public static IEnumerable<AdditionalFieldConfiglet> GetDefaults(ProjectState projectState)
        {
            // first try to get from recent files.
            var recentFile = RecentFilesService.GetRecentFiles().FirstOrDefault(rf => rf.Path == projectState.FilePath);

            // This method is an iterator, so the recent-file lookup runs only when enumeration
            // starts, and again on every new enumeration. With no matching recent file, every
            // default is an empty string.
            yield return new AdditionalFieldConfiglet { LocalizedKey = CaseNumber, IsSystem = true, Name = CaseNumber, Required = false, FieldType = AdditionalFieldType.CaseNumber, DefaultValue = recentFile != null ? recentFile.CaseNumber : string.Empty};
            yield return new AdditionalFieldConfiglet { LocalizedKey = CaseName, IsSystem = true, Name = CaseName, Required = false, FieldType = AdditionalFieldType.CaseName, DefaultValue = recentFile != null ? recentFile.CaseName : string.Empty };
            yield return new AdditionalFieldConfiglet { LocalizedKey = EvidenceNumber, IsSystem = true, Name = EvidenceNumber, Required = false, FieldType = AdditionalFieldType.EvidenceNumber, DefaultValue = recentFile != null ? recentFile.EvidenceNumber : string.Empty };
            yield return new AdditionalFieldConfiglet { LocalizedKey = Notes, IsSystem = true, Name = Notes, Required = false, FieldType = AdditionalFieldType.Notes, DefaultValue = recentFile != null ? recentFile.Notes : string.Empty, MultipleLines = true};
        }

        /// <summary>
        /// Gets the case number for specific project state.
        /// </summary>
        public static string GetCaseNumber(ProjectState projectState)
        {
            var configlet = projectState.CaseInformationFields.FirstOrDefault(c => c.FieldType == AdditionalFieldType.CaseNumber);

            if (configlet != null)
            {
                return configlet.DefaultValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the case name for the specific project state.
        /// </summary>
        public static string GetCaseName(ProjectState projectState)
        {
            // Fields are paired by FieldType, not Name. This lookup must use the same type that
            // GetDefaults gives the CaseName entry, and the same applies to the other getters.
            var configlet = projectState.CaseInformationFields.FirstOrDefault(c => c.FieldType == AdditionalFieldType.CaseName);

            if (configlet != null)
            {
                return configlet.DefaultValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the evidence number for the specific project state.
        /// </summary>
        public static string GetEvidenceNumber(ProjectState projectState)
        {
            var configlet = projectState.CaseInformationFields.FirstOrDefault(c => c.FieldType == AdditionalFieldType.EvidenceNumber);

            if (configlet != null)
            {
                return configlet.DefaultValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the notes for the specific project state.
        /// </summary>
        public static string GetNotes(ProjectState projectState)
        {
            var configlet = projectState.CaseInformationFields.FirstOrDefault(c => c.FieldType == AdditionalFieldType.Notes);

            if (configlet != null)
            {
                return configlet.DefaultValue;
            }

            return string.Empty;
        }
    }
}
