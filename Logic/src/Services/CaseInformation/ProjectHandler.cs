using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Data;
using Logic.Services.RecentFiles;
using Services.Configuration;

namespace Logic.Services.CaseInformation
{
    /// <summary>
    /// Watches one project's case-information collection and rewrites the project's recent-files
    /// entry when a case-number field is added or changes. Dispose detaches only the collection
    /// listener.
    /// </summary>
    public class ProjectHandler : IDisposable
    {
        #region Event Raising
        
        public event EventHandler<ProjectStateEventArgs> ProjectCaseInformationChanged;

        public void InvokeProjectCaseInformationChanged(ProjectStateEventArgs e)
        {
            if (ProjectCaseInformationChanged != null)
            {
                ProjectCaseInformationChanged(this, e);
            }
        } 

        #endregion

        public ProjectState Project { get; private set; }

        public ProjectHandler(ProjectState projectState)
        {
            Project = projectState;

            Project.CaseInformationFields.CollectionChanged += CaseInformationFieldsCollectionChanged;
            // The fields already there are taken up as if they had just been added.
            CaseInformationFieldsCollectionChanged(Project.CaseInformationFields, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, Project.CaseInformationFields.ToList()));
        }

        private void CaseInformationFieldsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // if fired when item was added, subscribe to the case number property changed
            if (e.NewItems != null)
            {
                // Only the first case-number field in a batch is subscribed. Other fields in the
                // same batch, including further case-number fields, are ignored.
                var caseNumberFiled = e.NewItems.OfType<AdditionalFieldConfiglet>().FirstOrDefault(f => f.FieldType == AdditionalFieldType.CaseNumber);

                if (caseNumberFiled != null)
                {
                    // if we added a case number just invoke the case number change which will just update the recent files.
                    SetRecentFile();

                    // add change listner
                    caseNumberFiled.PropertyChanged += CaseNumberFieldPropertyChanged;
                }
            }

            // unsubscribe the property changed that was added eariler when an item was added
            if (e.OldItems != null)
            {
                // The handler is removed only from the first case-number field among the removed
                // items, which mirrors how it was added.
                var caseNumberFiled = e.OldItems.OfType<AdditionalFieldConfiglet>().FirstOrDefault(f => f.FieldType == AdditionalFieldType.CaseNumber);

                if (caseNumberFiled != null)
                {
                    caseNumberFiled.PropertyChanged -= CaseNumberFieldPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Any property change on the field, not only its value, rewrites the recent-files entry.
        /// </summary>
        private void CaseNumberFieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetRecentFile();
        }

        private void SetRecentFile()
        {
            // The change event is raised before the recent-files entry is written. Subscribers
            // therefore run while the recent-files list still holds the old values.
            InvokeProjectCaseInformationChanged(new ProjectStateEventArgs(Project));

            RecentFilesService.AddRecentFileEntry(Project, CaseInformationService.GetCaseNumber(Project), 
                                                           CaseInformationService.GetCaseName(Project), 
                                                           CaseInformationService.GetEvidenceNumber(Project),
                                                           CaseInformationService.GetNotes(Project));
        }

        public void Dispose()
        {
            Project.CaseInformationFields.CollectionChanged -= CaseInformationFieldsCollectionChanged;
        }
    }
}
