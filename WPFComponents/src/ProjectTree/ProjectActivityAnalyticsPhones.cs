/*
 * Supplies the project-tree node for the data store's phone analytics, labelled with the localized
 * contact-phones caption and the entry count. For the default display it numbers the entries from
 * 1, binds them into a phones table tied to the project's Guid and yields that table once. With no
 * entries or another display method it yields nothing.
 */
using System.Collections.Generic;
using System.Linq;

using Common.Resources;
using Data;

using Logic.DataContent;
using Infrastructure;
using Infrastructure.Interfaces.Data;

using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;
using System;

namespace WPFComponents.ProjectTree
{
    class ProjectActivityAnalyticsPhones : ProjectNode
    {
        private readonly ProjectState _projectState;
        private readonly Guid _id = Guid.NewGuid();

        public ProjectActivityAnalyticsPhones(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsPhones, string.Format("{0} ({1})", ResourceService.GetString("ContactPhones"), projectState.DataStore.AnalyticsPhones.Count))
        {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Default)
            {
                // The Select lambda captures this counter and advances it as ToList walks the
                // entries, so the first phone gets row 1.
                int i = 0;
                List<AnalyticsActivityPhoneModelVM> model = _projectState.DataStore.AnalyticsPhones.Select(a => AnalyticsActivityPhoneModelVM.FromAnalyticsPhone(a, ++i)).ToList();

                if (model.Any())
                {
                    ITableData tableData = ModelBinder.BindAnalyticsActivityPhonesTable(_projectState.Guid, model);
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData, null);
                }
            }
        }

        public override Guid Guid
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
