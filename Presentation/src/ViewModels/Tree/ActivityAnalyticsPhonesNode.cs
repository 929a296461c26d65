/*
 * Tree node over the project's analytics phone list that supplies a single table content when
 * opened as new and nothing otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation;
using Presentation.DataBinding.Models;
using WPFComponents.ModelPresenter;

namespace Presentation.ViewModels.Tree
{
    public class ActivityAnalyticsPhonesNode : CollectionNode
    {
        public ActivityAnalyticsPhonesNode(Data.ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState.DataStore.AnalyticsPhones, parent,
                   ResourceService.GetString("ContactPhones"),
                   "pack://application:,,,/Presentation;component/Resources/Images/Tree/CallLog.png")
        {
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.DisplayAsNew)
            {
                int i = 0;
                // The counter advances inside Select and ToList runs it at once, so phones are
                // numbered 1, 2, 3 in list order.
                var activityPhoneVMs = (Collection as List<Data.Analytics.AnalyticsActivityPhone>).Select(p => AnalyticsActivityPhoneModelVM.FromAnalyticsPhone(p, ++i)).ToList();
                // An empty list yields no content. The table is bound here, so the lazy content
                // only returns the already built table.
                if (activityPhoneVMs.Any())
                {
                    var tableData = ModelBinder.BindAnalyticsActivityPhonesTable(ProjectId, activityPhoneVMs);
                    yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", () => tableData);
                }
            }
        }
    }
}
