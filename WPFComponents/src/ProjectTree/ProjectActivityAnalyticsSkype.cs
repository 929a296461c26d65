/*
 * Lists the project's Skype entries from the other-activity analytics as one tree node. Its label
 * carries the entry count. For table display it turns each entry into a numbered row model and
 * yields a single lazily loaded table; any other display method yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Analytics;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using ViewModels;
using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace WPFComponents.ProjectTree
{
    internal class ProjectActivityAnalyticsSkype : ProjectNode
    {
        private readonly ProjectState _projectState;
		/// <summary>
		/// Each instance gets its own new identifier, so a rebuilt node never shares a Guid with
		/// the one it replaces.
		/// </summary>
		private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalyticsSkype(ProjectState projectState) : 
            base(ProjectNodeType.ActivityAnalyticsSkype, string.Format("{0} ({1})", "Skype", projectState.DataStore.AnalyticsOther[ActivityType.Skype].Count))
        {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                // Pre-increment numbers rows from 1, and ToList runs the projection once, so three
                // entries become rows 1, 2 and 3.
                int i = 0;
                List<AnalyticsActivityOtherModelVM> list = _projectState.DataStore.AnalyticsOther[ActivityType.Skype].Select(a => AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, ++i)).ToList();
                if (list.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityOtherTable(_projectState.Guid, list);
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData);
                }
            }
        }

        public override Guid Guid
        {
            get { return _id; }
        }

	    internal override bool CanOpen
	    {
		    get { return true; }
	    }
    }
}
