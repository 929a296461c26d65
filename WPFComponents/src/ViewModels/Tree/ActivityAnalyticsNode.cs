#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Interfaces.Data;
using Infrastructure;
using Common.Resources;
using Logic.DataContent;
using WPFComponents.ModelPresenter;
using System.Windows;
using Infrastructure.Events;
using WPFComponents.DataBinding.Models;
using Microsoft.Practices.Prism.Events;
using Infrastructure.Events.Project;
using WPFComponents.WPFGrid;
using Data;
using Data.Analytics;
using Utils;
using Utils.Collections;
#endregion

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Tree node for the project's overall activity analytics; its children (phones, e-mails, chat
    /// apps) are added by ProjectAnalyticsNode, not here.
    /// </summary>
    public class ActivityAnalyticsNode : CollectionNode
    {
        private ProjectState _projectState;

        public ActivityAnalyticsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project.DataStore.AnalyticsActivities, parent, ResourceService.GetString("ActivityAnalytics"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/ActivityAnalytics.png")
        {
            _projectState = project;
        }

        #region public Properties

        public override bool CanBeOpened
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns all the Data contents this node presents
        /// </summary>
        /// <param name="displayMethod">The method that will be used to display the data contents</param>
        /// <returns>An enumberable holding the Data Contents</returns>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Documents)
            {
                var table = GetTable(_projectState);
                if (table != null)
                {
                    // The table is built before the yield and the lambda only hands it back, so
                    // opening the document does not rebuild it.
                    yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", () => table);
                }
            }
        }
        #endregion

        #region private methods
        public static ITableData GetTable(ProjectState projectState)
        {
            // First lets convert the activity analytics to a model that we can easily display
            int i = 0;
            // The counter is bumped inside the lambda, so rows are numbered 1, 2, 3 in enumeration
            // order; ToList forces a single pass, so the numbering runs only once per call.
            var modelList = projectState.DataStore.AnalyticsActivities.Select(a => AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();
            //Again if we have nothing we have no table
            if (!modelList.Any())
            {
                // An empty activity list yields no table at all rather than an empty one, so
                // callers must handle null.
                return null;
            }

            // Now lets Bind the model to a table
            return ModelBinder.BindAnalyticsActivityTable(projectState.Guid, modelList);
        }

        /// <summary>
        /// Same row numbering and empty rule as GetTable, but bound through the filter variant of
        /// the table.
        /// </summary>
        public static ITableData GetFilterTable(ProjectState projectState)
        {
            // First lets convert the activity analytics to a model that we can easily display
            int i = 0;
            var modelList = projectState.DataStore.AnalyticsActivities.Select(a => AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();
            //Again if we have nothing we have no table
            if (!modelList.Any())
            {
                return null;
            }

            // Now lets Bind the model to a table
            return ModelBinder.BindAnalyticsActivityFilterTable(projectState.Guid, modelList);
        }
        #endregion

        #region Protected Methods
        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            // On the finalizer path only the reference is dropped; no events are unhooked here.
            if (!disposing)
            {
                _projectState = null;
            }

            base.OnDispose(disposing);
        }
        #endregion
    }
}
