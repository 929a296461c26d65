/*
 * Keeps the project analytics branch of the tree in step with the data store's analytics
 * computation. When computation starts, the node closes the open view of every node in its branch
 * and removes its children. When computation finishes, it adds an activity node with one child per
 * non-empty analytics source. Both data store events may arrive off the UI thread, so the handlers
 * marshal onto the node's dispatcher before touching nodes. The subscriptions made in the
 * constructor are removed when this project's closing event arrives or on managed disposal.
 */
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
using Data;
using WPFComponents.Services.Document;
using Utils.Collections;
using System.Threading;
using Data.Analytics;
#endregion

namespace WPFComponents.ViewModels.Tree
{
    public class ProjectAnalyticsNode : BaseNode
    {
        private ProjectState _projectState;

        public ProjectAnalyticsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("ProjectAnalytics"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Analytics.png")
        {
            IsExpanded = true;
            NodeCategory = TreeNodeCategories.ProjectAnalitics;
            _projectState = project;

            // The rebuild only adds nodes, so each finished event relies on a starting event
            // having cleared the children first.
            _projectState.DataStore.StartingComputingAnalytics += DataStoreStartingComputingAnalytics;
            _projectState.DataStore.FinishedComputingAnalytics += DataStoreFinishedComputingAnalytics;
            EventAggregator.GetEvent<Infrastructure.Events.Project.ProjectClosingEvent>().Subscribe(ProjectServiceProjectClosing);
        }
        #region Public Properties

        /// <summary>
        /// Opens only once at least one activity has been computed; with an empty list the node
        /// cannot be opened.
        /// </summary>
        public override bool CanBeOpened
        { get {return _projectState.DataStore.AnalyticsActivities.Count > 0;} }

        #endregion

        #region protected methods

        /// <summary>
        /// Runs after the base handling of every change to Nodes, so menu items are refreshed
        /// against the current children, both after a clear and after a rebuild.
        /// </summary>
        protected override void Nodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.Nodes_CollectionChanged(sender, e);
            RefreshMenuItems();
        }

        #endregion

        #region private methods
        /// <summary>
        /// With no activities nothing is added. Otherwise an activity node is added, and each
        /// source with entries (phones, emails, WhatsApp, Skype, BlackBerry Messenger) gets its own
        /// child under it, in that fixed order.
        /// </summary>
        private void SyncBuildAnalitycsNodes()
        {
            if (_projectState.DataStore.AnalyticsActivities.Any())
            {
                Title = ResourceService.GetString("ProjectAnalytics");
                var activityAnalyticsNode = new ActivityAnalyticsNode(_projectState, this);
                Nodes.Add(activityAnalyticsNode);

                if (_projectState.DataStore.AnalyticsPhones.Any())
                {
                    activityAnalyticsNode.Nodes.Add(new ActivityAnalyticsPhonesNode(_projectState, activityAnalyticsNode));
                }

                if (_projectState.DataStore.AnalyticsEmails.Any())
                {
                    activityAnalyticsNode.Nodes.Add(new ActivityAnalyticsEmailsNode(_projectState, activityAnalyticsNode));
                }

                // Each chat type reads its own list from AnalyticsOther and gets an
                // ActivityAnalyticsOtherNode with a fixed title and icon.
                if (_projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Any())
                {
                    activityAnalyticsNode.Nodes.Add(new ActivityAnalyticsOtherNode(_projectState, activityAnalyticsNode, ActivityType.WhatsApp, "WhatsApp", "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Chat.png"));
                }

                if (_projectState.DataStore.AnalyticsOther[ActivityType.Skype].Any())
                {
                    activityAnalyticsNode.Nodes.Add(new ActivityAnalyticsOtherNode(_projectState, activityAnalyticsNode, ActivityType.Skype, "Skype", "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Skype.png"));
                }

                if (_projectState.DataStore.AnalyticsOther[ActivityType.Messenger_BB].Any())
                {
                    activityAnalyticsNode.Nodes.Add(new ActivityAnalyticsOtherNode(_projectState, activityAnalyticsNode, ActivityType.Messenger_BB, "BlackBerry Messenger", "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Chat.png"));
                }
            }
        }

        private void DataStoreStartingComputingAnalytics()
        {
            // BeginInvoke queues the work and returns at once, so when called off the UI thread
            // the clearing happens later, on the UI thread.
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.BeginInvoke(new Action(SyncDataStoreStartingComputingAnalytics));
            }
            else
            {
                SyncDataStoreStartingComputingAnalytics();
            }
        }

        private void SyncDataStoreStartingComputingAnalytics()
        {
            // Views are closed for every node the flattened hierarchy yields before Nodes is
            // cleared, because the node ids are needed to find their views.
            foreach (BaseNode node in ((BaseNode)this).FlattenHierarchy(n => n.Nodes.OfType<BaseNode>()))
            {
                DocumentService.CloseView(node.Id);
            }
            Nodes.Clear();
        }

        private void ProjectServiceProjectClosing(ProjectEventArgs e)
        {
            // The closing event is shared by all projects, so only this project's closing detaches
            // the handlers; _projectState itself is kept.
            if (e.ProjectState.Guid == ProjectId)
            {
                _projectState.DataStore.StartingComputingAnalytics -= DataStoreStartingComputingAnalytics;
                _projectState.DataStore.FinishedComputingAnalytics -= DataStoreFinishedComputingAnalytics;
                EventAggregator.GetEvent<Infrastructure.Events.Project.ProjectClosingEvent>().Unsubscribe(ProjectServiceProjectClosing);
            }
        }

        private void DataStoreFinishedComputingAnalytics()
        {
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                // Same marshalling as the starting handler, but it queues the rebuild.
                Dispatcher.BeginInvoke(new Action(SyncBuildAnalitycsNodes));
            }
            else
            {
                SyncBuildAnalitycsNodes();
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
            // Only the document display yields content: the whole project state, under the
            // ProjectAnalytics key.
            if (displayMethod == DisplayMethod.Documents)
            {
                yield return new GenericDataContent<ProjectState>("ProjectAnalytics", _projectState);
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            // Handlers are detached and the state released only on an explicit dispose; the data
            // store may already be gone, hence the null check.
            if (disposing)
            {
                if (_projectState.DataStore != null)
                {
                    _projectState.DataStore.StartingComputingAnalytics -= DataStoreStartingComputingAnalytics;
                    _projectState.DataStore.FinishedComputingAnalytics -= DataStoreFinishedComputingAnalytics;
                }
                EventAggregator.GetEvent<Infrastructure.Events.Project.ProjectClosingEvent>().Unsubscribe(ProjectServiceProjectClosing);

                _projectState = null;
            }

            base.OnDispose(disposing);
        }
        #endregion
    }
}
