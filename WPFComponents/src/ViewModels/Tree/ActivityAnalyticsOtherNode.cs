/*
 * Shows the entries of one activity type, taken from the data store's AnalyticsOther lookup, as a
 * tree node whose document is a table. The constructor picks that type's collection, and
 * GetDataContents turns each entry into a numbered row model and binds the rows to a table.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Infrastructure.Interfaces.Data;
using Infrastructure;
using Common.Resources;
using Logic.DataContent;
using WPFComponents.ModelPresenter;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using Infrastructure.Events;
using WPFComponents.DataBinding.Models;
using Microsoft.Practices.Prism.Events;
using Infrastructure.Events.Project;
using Data.Analytics;
using Data;
using WPFComponents.WPFGrid;
#endregion

namespace WPFComponents.ViewModels.Tree
{
    public class ActivityAnalyticsOtherNode : CollectionNode
    {
        public ActivityAnalyticsOtherNode(ProjectState projectState, BaseNode parent, ActivityType activityType, string title, string image)
            : base(projectState.Guid, projectState.DataStore.AnalyticsOther[activityType], parent, title, image)
        {
        }

        #region public methods
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Only the document display yields content; any other display method gives an empty
            // sequence.
            if (displayMethod == DisplayMethod.Documents)
            {
                // First lets convert the activity analytics to a model that we can easily display
                int i = 0;
                // The counter is pre-incremented inside the projection, so rows are numbered from
                // 1 in collection order (three entries give 1, 2, 3). ToList runs the projection
                // once, right away, and each new enumeration of this method starts again at 1.
                var modelList = (Collection as List<AnalyticsActivityOther>).Select(p => AnalyticsActivityOtherModelVM.FromAnalyticsOther(p, ++i)).ToList();
                //If there are no activities there is no table
                if (modelList.Any())
                {
                    // Now lets Bind the model to a table
                    var tableData = ModelBinder.BindAnalyticsActivityOtherTable(ProjectId, modelList);

                    // The table is bound before the yield, so the lazy wrapper only hands back a
                    // table that is already built.
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData);
                }
            }
        }
        #endregion
    }
}
