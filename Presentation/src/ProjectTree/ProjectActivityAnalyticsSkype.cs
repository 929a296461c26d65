/*
 * Presents a project's third-party activity records as a project tree node. The node title shows
 * the record count. For grid display, the node yields a lazily loaded table of these records. The
 * count in the title is read once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.TableView;
using WPFComponents.WPFGrid;

namespace Presentation.ProjectTree
{
    class ProjectActivityAnalyticsSkype : ProjectNode
    {
        private readonly ProjectState _projectState;
        /// <summary>
        /// A fresh identifier per node instance, separate from the project's own Guid, which is
        /// used for table binding.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalyticsSkype(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsSkype, string.Format("{0} ({1})", "Skype", projectState.DataStore.AnalyticsOther[ActivityType.ThirdParty].Count))
        {
            this._projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Grid)
            {
                var i = 0;
                // The counter numbers rows from 1, so three records get 1, 2 and 3. The counter is
                // reset whenever the iterator is enumerated again.
                var analyticsActivityOtherModelVMs = _projectState.DataStore.AnalyticsOther[ActivityType.ThirdParty].Select(a => AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, ++i)).ToList();
                // With no records, or with any display method other than Grid, no content is
                // yielded.
                if (analyticsActivityOtherModelVMs.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityOtherTable(this._projectState.Guid, analyticsActivityOtherModelVMs);
                    // The table is built before yielding, so the lazy loader just returns the
                    // existing instance.
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData, null);
                }
            }
        }

        public override Guid Guid
        {
            get { return this._id; }
        }

        internal override bool CanOpen
        {
            get { return true; }
        }
    }
}
