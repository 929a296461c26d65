/*
 * Project tree node listing analytics phones. The caption is fixed at construction with the
 * current phone count, and each node gets its own new Guid. For the Default display method it
 * converts the store's phones to numbered view models, binds them into a grid table, and yields
 * one lazily loaded content item. It yields nothing when the store has no phones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Analytics;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.DataBinding.Models;
using Presentation.DataDisplay.Analytics;
using WPFComponents.ModelPresenter;

namespace Presentation.ProjectTree
{
    class ProjectActivityAnalyticsPhones : ProjectNode
    {
        #region Fields

        private readonly ProjectState _projectState;
        /// <summary>
        /// A fresh identity for each instance, returned by Guid, so two nodes never share it.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        #endregion

        #region Constructors

		/// <summary>
		/// The caption is the localized label followed by the count in parentheses; for example,
		/// three phones give "&lt;label&gt; (3)". Later store changes don't update it.
		/// </summary>
		public ProjectActivityAnalyticsPhones(ProjectState projectState)
            : base(ProjectNodeType.ActivityAnalyticsPhones, string.Format("{0} ({1})", ResourceService.GetString("ContactPhones"), projectState.DataStore.AnalyticsPhones.Count))
        {
            _projectState = projectState;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns this project node's data contents with the given display method.
        /// </summary>
        /// <param name="displayMethod">The display method for the project node's data contents</param>
        /// <returns>This project node's data contents</returns>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Default)
            {
	            int i = 0;
				// ToList runs the projection once, so the captured counter numbers the phones 1,
				// 2, 3 in store order.
				var activityPhones = _projectState.DataStore.AnalyticsPhones.Select(a => AnalyticsActivityPhoneModelVM.FromAnalyticsPhone(a, ++i)).ToList();
	            if (activityPhones.Any()) // At least 1 phone - save the empty data-row from being shown
	            {
		            // The table is built before yielding, so the lazy content only hands back the
		            // prebuilt table.
		            var tableData = ModelBinder.BindAnalyticsActivityPhonesTable(_projectState.Guid, activityPhones);
		            yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", () => tableData);
	            }
            }
        }

        #endregion

        #region IIdentifiable Members

        public override Guid Guid
        {
            get { return _id; }
        }

        #endregion

        #region Protected Properties

        internal override bool CanOpen
        {
            get { return true; }
        }

        #endregion
    }
}
