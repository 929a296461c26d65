/*
 * Project tree node listing WhatsApp activity records from the project's data store. Its label
 * shows the record count, read once at construction. Opening it builds one numbered view model per
 * record and hands them to a table binding, exposed as a lazily loaded WPFTable content.
 * Non-primary display methods get no content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Data;
using Presentation.DataBinding.Models;
using WPFComponents;
using WPFComponents.ModelPresenter;

namespace Presentation.ProjectTree
{
    class ProjectActivityAnalyticsWhatsApp : ProjectNode
    {
        private readonly ProjectState _projectState;

        /// <summary>
        /// Generated per instance, so a node rebuilt for the same project gets a different Guid.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalyticsWhatsApp(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsWhatsApp, string.Format("{0} ({1})", "WhatsApp", projectState.DataStore.AnalyticsOther[Data.Analytics.ActivityType.WhatsApp].Count))
        {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod != DisplayMethod.Primary)
            {
                yield break;
            }

            // Declared inside the iterator, so each enumeration restarts the numbering; with ++i,
            // three records are numbered 1, 2 and 3.
            int i = 0;
            var analyticsVMList = _projectState.DataStore.AnalyticsOther[Data.Analytics.ActivityType.WhatsApp].Select(a => AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, ++i)).ToList();
            // No records gives an empty sequence rather than an empty table.
            if (analyticsVMList.Any())
            {
                var tableData = ModelBinder.BindAnalyticsActivityOtherTable(_projectState.Guid, analyticsVMList);
                yield return new Logic.DataContent.LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", () => tableData);
            }
        }

        public override Guid Guid
        {
            get { return _id; }
        }

        internal override bool CanOpen
        {
            get
            {
                return true;
            }
        }
    }
}
