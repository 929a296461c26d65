#region Using Directives

using System.Linq;
using System;
using Infrastructure.Interfaces.Data;
using Infrastructure;
using Common.Resources;
using Logic.DataContent;
using WPFComponents.ModelPresenter;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using Infrastructure.Events;
using WPFComponents.DataBinding.Models;
using Microsoft.Practices.Prism.Events;
using Infrastructure.Events.Project;
using WPFComponents.WPFGrid;
using Data.Analytics;
using Data;
#endregion

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Node listing per-contact phone activity from the project's AnalyticsPhones.
    /// </summary>
    public class ActivityAnalyticsPhonesNode : CollectionNode
    {
        public ActivityAnalyticsPhonesNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState.DataStore.AnalyticsPhones, parent, ResourceService.GetString("ContactPhones"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/CallLog.png")
        {
        }

        #region public methods
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Documents)
            {
                // First lets convert the phone analytics to a phone analytics model that we can easily display
                int i = 0;
                // Collection must be a List of AnalyticsActivityPhone for this cast to work; rows
                // are numbered 1, 2, 3 in list order.
                var modelList = (Collection as List<AnalyticsActivityPhone>).Select(p => AnalyticsActivityPhoneModelVM.FromAnalyticsPhone(p, ++i)).ToList();
                //If soneone doesn't have any phone analytics he probably won't have any table
                if (modelList.Any())
                {
                    // Now lets Bind the model to a table
                    var tableData = ModelBinder.BindAnalyticsActivityPhonesTable(ProjectId, modelList);

                    // Built eagerly above; the lazy wrapper just returns the ready table.
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData);
                }
            }
        }
        #endregion
    }
}
