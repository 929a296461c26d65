/*
 * Builds the project-tree node that lists every analytics activity in a project's data store,
 * labelled with their count. It also turns those activities into numbered row models and binds
 * them into a table. GetDataContents passes the table from GetTable to a LazyLoadDataContent, and
 * only for the default display method. The static GetTable and GetFilterTable let other code build
 * the same rows for the plain grid or the filter grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Resources;

using Data;

using Logic.DataContent;
using Infrastructure;
using Infrastructure.Interfaces.Data;

using WPFComponents.ModelPresenter;
using WPFComponents.DataBinding.Models;
using WPFComponents.WPFGrid;

namespace WPFComponents.ProjectTree {
    class ProjectActivityAnalytics : ProjectNode {
        private readonly ProjectState _projectState;
        /// <summary>
        /// Each instance gets a fresh id, so two nodes built for the same project never share a
        /// Guid.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalytics(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalytics, string.Format("{0} ({1})", ResourceService.GetString("ActivityAnalytics"), projectState.DataStore.AnalyticsActivities.Count)) {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod) {
            if (displayMethod == DisplayMethod.Default) {
                ITableData table = GetTable(_projectState);
                if (table != null) {
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => table, null);
                }
            }

        }

        public static ITableData GetTable(ProjectState projectState) {
            // The lambda below pre-increments this shared counter, and ToList runs it once per
            // activity in order, so rows are numbered from 1: three activities become rows 1, 2
            // and 3.
            int i = 0;
            List<AnalyticsActivityModelVM> model = projectState.DataStore.AnalyticsActivities.Select(a => AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();

            // With no activities no table is returned, and GetDataContents then yields nothing.
            if (!model.Any()) {
                return null;
            }

            return ModelBinder.BindAnalyticsActivityTable(projectState.Guid, model);
        }

        public static ITableData GetFilterTable(ProjectState projectState) {
            int i = 0;
            List<AnalyticsActivityModelVM> model = projectState.DataStore.AnalyticsActivities.Select(a => AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();

            if (!model.Any()) {
                return null;
            }

            return ModelBinder.BindAnalyticsActivityFilterTable(projectState.Guid, model);
        }
        public override Guid Guid {
            get { return _id; }
        }
        internal override bool CanOpen {
            get {
                return true;
            }
        }
    }
}
