/*
 * Builds a parent node with one child per email key in the data store's email analytics, and each
 * child shows that key's entries as a table. The parent reads the keys once in its constructor.
 * Each child keeps its key and looks the entries up again when contents are requested. It numbers
 * them from 1 and binds them into an email table only when at least one exists.
 */
using System.Collections.Generic;
using System.Linq;

using Logic.DataContent;
using Common.Resources;
using Data.Analytics;

using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;
using System;

namespace WPFComponents.ProjectTree
{
    public class ProjectActivityAnalyticsEmail : ProjectNode
    {
        private readonly Data.ProjectState _projectState;
        private readonly string _emailAddress;
        private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalyticsEmail(Data.ProjectState projectState, string emailAddress)
            : base(ProjectNodeType.ActivityAnalyticsEmail, emailAddress)
        {
            _emailAddress = emailAddress;
            _projectState = projectState;
            int cnt = projectState.DataStore.AnalyticsEmails[emailAddress].Count;
            // Text replaces the label passed to the base constructor: a null or empty key shows
            // the localized uncategorized label, and a key "x" with three entries shows "x (3)".
            Text = string.IsNullOrEmpty(emailAddress) ? ResourceService.GetString("DataModelsUncategorized") : emailAddress;
            Text += string.Format(" ({0})", cnt);
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Default)
            {
                int i = 0;
                List<AnalyticsActivityEmailModelVM> model = _projectState.DataStore.AnalyticsEmails[_emailAddress].Select(a => AnalyticsActivityEmailModelVM.FromAnalyticsEmail(a, ++i)).ToList();

                if (model.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityEmailsTable(_projectState.Guid, model);
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData, null);
                }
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

    class ProjectActivityAnalyticsEmails : ProjectNode
    {
        public ProjectActivityAnalyticsEmails(Data.ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsEmails, ResourceService.GetString("GlobalEmails"))
        {
            // Children are added in the dictionary's enumeration order, one per key, an empty key
            // included.
            foreach (var kvp in projectState.DataStore.AnalyticsEmails)
            {
                Nodes.Add(new ProjectActivityAnalyticsEmail(projectState, kvp.Key));
            }
        }
    }
}
