/*
 * Shows the project's WhatsApp entries from the other-activity analytics as a tree node labelled
 * with their count. On table display it numbers each entry into a row model, binds them into one
 * table and yields it lazily; other display methods produce no content.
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
    internal class ProjectActivityAnalyticsWhatsApp : ProjectNode
    {
        private readonly ProjectState _projectState;
		private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// The count in the label is read once here and does not follow later changes to the data
        /// store.
        /// </summary>
        public ProjectActivityAnalyticsWhatsApp(ProjectState projectState) : 
            base(ProjectNodeType.ActivityAnalyticsWhatsApp, string.Format("{0} ({1})", "WhatsApp", projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Count))
        {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                int i = 0;
                List<AnalyticsActivityOtherModelVM> list = _projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Select(a => AnalyticsActivityOtherModelVM.FromAnalyticsOther(a, ++i)).ToList();
                if (list.Any())
                {
                    // The table is bound before yielding and the lambda only hands back that built
                    // object; an empty list yields no content at all.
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
