using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Analytics;
using Logic.DataContent;
using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Represents node for the email activities of one sender
    /// </summary>
    public class ActivityAnalyticsEmailNode : CollectionNode
    {
        /// <summary>
        /// Shows one sender's email activities as a single table; the sender key is used as the
        /// title.
        /// </summary>
        public ActivityAnalyticsEmailNode(System.Guid projectId, IList collection, BaseNode parent, string title)
            : base(projectId, collection, parent, title, "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Email.png")
        {
            // An empty or whitespace sender key falls back to the localized "uncategorized" title.
            if (string.IsNullOrWhiteSpace(title))
                Title = ResourceService.GetString("DataModelsUncategorized");
        }

        /// <summary>
        /// Update the data displayed by documents. The dataContents are used to give other document the option to 
        /// display the node data differently.
        /// </summary>
        public override IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
        {
            if (displayMethod == Infrastructure.DisplayMethod.Artifacts)
            {
                // Row numbers start at 1 because the counter is pre-incremented inside the
                // projection.
                int i = 0;
                // The cast assumes the collection is a List of AnalyticsActivityEmail; any other
                // list type gives null here and Select throws.
                var items = (Collection as List<AnalyticsActivityEmail>)
                    .Select(a => AnalyticsActivityEmailModelVM.FromAnalyticsEmail(a, ++i))
                    .ToList();

                // An empty sender yields no data content, so no table document is offered for it.
                if (items.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityEmailsTable(ProjectId, items);
                    // The table is already bound at this point; the lazy content only returns the
                    // captured instance.
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData, null);
                }
            }
        }
    }
}
