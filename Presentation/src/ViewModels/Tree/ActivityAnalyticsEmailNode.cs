/*
 * Supplies the table view for a tree node over a list of analytics activity emails. The
 * constructor falls back to a localized "uncategorized" title when none is given. GetDataContents
 * is an iterator: only for the Table display method does it wrap each email in a numbered view
 * model, bind them into table data, and yield one lazily loaded WPF table content.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Analytics;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace Presentation.ViewModels.Tree
{
    public class ActivityAnalyticsEmailNode : CollectionNode
    {
        public ActivityAnalyticsEmailNode(System.Guid projectId, IList collection, BaseNode parent, string title)
            : base(projectId, collection, parent, title, "pack://application:,,,/Presentation;component/Resources/Images/Tree/Email.png")
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                // The base constructor has already set the title, so a blank title is replaced
                // here after the fact.
                Title = Common.Resources.ResourceService.GetString("DataModelsUncategorized");
            }
        }

        public override IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
        {
            if (displayMethod == Infrastructure.DisplayMethod.Table)
            {
                // Row numbers start at 1, because the counter is pre-incremented inside Select;
                // three emails get 1, 2 and 3. ToList forces this while the counter is in scope.
                int i = 0;
                List<AnalyticsActivityEmailModelVM> emails = (Collection as List<AnalyticsActivityEmail>)
                .Select(a => AnalyticsActivityEmailModelVM.FromAnalyticsEmail(a, ++i)).ToList();
                // An empty collection, or any display method other than Table, yields no content
                // at all.
                if (emails.Any())
                {
                    ITableData tableData = DataBinding.Models.ModelBinder.BindAnalyticsActivityEmailsTable(ProjectId, emails);
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => { return tableData; }, null);
                }
            }
        }
    }
}
