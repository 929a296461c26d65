/*
 * Provides the project-tree node for the BlackBerry Messenger entries kept under the BlackBerry
 * key of the data store's other-analytics collection, labelled with their count. When the default
 * display is requested, it numbers those entries into row models and binds them into a table
 * against the project's Guid. That table is offered as a single WPF table content.
 */
using System.Collections.Generic;
using System.Linq;

using Common.Resources;

using Logic.DataContent;
using Data;
using Data.Analytics;

using Infrastructure;
using Infrastructure.Interfaces.Data;

using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace WPFComponents.ProjectTree
{
    class ProjectActivityAnalyticsBlackBerryMessenger : ProjectNode
    {
        private readonly ProjectState _projectState;

        public ProjectActivityAnalyticsBlackBerryMessenger(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsBlackBerryMessenger, string.Format("BlackBerry Messenger ({0})", projectState.DataStore.AnalyticsOther[ActivityType.BlackBerry].Count))
        {
            _projectState = projectState;
        }

        /// <summary>
        /// This is an iterator, so the rows are built only when the caller enumerates the result,
        /// and any other display method gives an empty sequence.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Default)
            {
                int i = 0;
                List<AnalyticsActivityOtherModelVM> model = _projectState.DataStore.AnalyticsOther[ActivityType.BlackBerry].Select(a => AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, ++i)).ToList();

                if (model.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityOtherTable(_projectState.Guid, model);
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData, null);
                }
            }
        }

        private readonly System.Guid _id = System.Guid.NewGuid();
        public override System.Guid Guid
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
