/*
 * Provides a project tree node for BlackBerry Messenger activity analytics, taken from the
 * project's data store. Its title is set once at construction and shows the count of those
 * activities. The node can always be opened. It offers a single table view, built on demand when
 * that display method is asked for.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.ModelPresenter;
using Data;
using Data.Analytics;
using System.Linq;
using Logic.DataContent;
using Presentation.DataBinding.Models;

namespace Presentation.ProjectTree
{
    internal class ProjectActivityAnalyticsBlackBerryMessenger : ProjectNode
    {
        private readonly ProjectState _projectState;
        /// <summary>
        /// A fresh GUID for each node instance, separate from the project's own Guid.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// The count in the title is read once here, so later changes to the store do not update
        /// it.
        /// </summary>
        public ProjectActivityAnalyticsBlackBerryMessenger(ProjectState projectState) : base(ProjectNodeType.ActivityAnalyticsBlackBerryMessenger, //
                                                                    string.Format("{0} ({1})", "BlackBerry Messenger",
                                                                    projectState.DataStore.AnalyticsOther[ActivityType.BB].Count))
        {
            _projectState = projectState;
        }

        /// <summary>
        /// Deferred iterator: nothing is read until it is enumerated. Display methods other than
        /// TableView yield nothing.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.TableView)
            {
                List<AnalyticsActivityOtherModelVM> items = _projectState.DataStore.AnalyticsOther[ActivityType.BB].Select((a, i) =>
                    AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, i + 1)).ToList();

                // An empty activity list yields no content at all rather than an empty table.
                if (items.Any())
                {
                    WPFComponents.WPFGrid.ITableData tableData = ModelBinder.BindAnalyticsActivityOtherTable(_projectState.Guid, items);
                    yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", () => tableData);
                }
            }
        }

        public override Guid Guid
        {
            get
            {
                return _id;
            }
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
