/*
 * Root node for project analytics that rebuilds its subtree around analytics computation in the
 * data store. When computation starts, it closes the document view of each node in its hierarchy
 * and empties itself. When computation finishes, it adds one activity node with a child for each
 * non-empty Phones, Emails, WhatsApp, Skype or BlackBerry Messenger source, or shows a zero count
 * when nothing exists. Both handlers rerun themselves on the workspace thread when called
 * elsewhere, and all three subscriptions are dropped when this project closes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Analytics;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Project;
using WPFComponents.Services.Document;
using WPFComponents.Workspace;
using Utils.Collections;

namespace WPFComponents.ProjectTree
{
    public class ProjectAnalytics : ProjectNode
    {
        private readonly ProjectState _projectState;
        private Guid _id = Guid.NewGuid();

        public ProjectAnalytics(ProjectState projectState) :
            base(ProjectNodeType.ProjectAnalytics, Common.Resources.ResourceService.GetString("ProjectAnalytics"))
        {
            _projectState = projectState;
            // The start handler clears and the finish handler refills, so they must arrive in that
            // order or new children would be added beside the old ones.
            _projectState.DataStore.StartingComputingAnalytics += DataStoreStartingComputingAnalytics;
            _projectState.DataStore.FinishedComputingAnalytics += DataStoreFinishedComputingAnalytics;
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            
        }

        private void DataStoreStartingComputingAnalytics()
        {
            // Tree and document changes are marshalled to the workspace thread; once the call is
            // re-posted, this call returns without doing the work.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(DataStoreStartingComputingAnalytics);
                return;
            }

            // Views are closed by Guid before clearing, while the nodes can still be reached
            // through the hierarchy.
            foreach (ProjectNode node in this.FlattenHierarchy<ProjectNode>(n => n.Nodes.OfType<ProjectNode>()))
            {
                DocumentService.CloseView(node.Guid);
            }

            this.Nodes.Clear();
        }
        
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
                yield return new GenericDataContent<ProjectState>("ProjectAnalytics", _projectState);
        }

        internal override bool CanOpen
        {
            get { return _projectState.DataStore.AnalyticsActivities.Any(); }
        }

        public override Guid Guid
        {
            get { return this._id; }
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            // ProjectClosing is raised for any project, so only the one matching this node's state
            // detaches the handlers.
            if (e.ProjectState == _projectState)
            {
                _projectState.DataStore.StartingComputingAnalytics -= DataStoreStartingComputingAnalytics;
                _projectState.DataStore.FinishedComputingAnalytics -= DataStoreFinishedComputingAnalytics;
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
            }
        }

        private void DataStoreFinishedComputingAnalytics()
        {
	        if(WorkspaceManager.InvokeRequired)
	        {
				WorkspaceManager.SafeThreadCall(DataStoreFinishedComputingAnalytics);
				return;
			}


	        bool phones = _projectState.DataStore.AnalyticsPhones.Any();
	        bool emails = _projectState.DataStore.AnalyticsEmails.Any();
            bool whatsapp = _projectState.DataStore.AnalyticsOther[ActivityType.WhatsApp].Any();
            bool skype = _projectState.DataStore.AnalyticsOther[ActivityType.Skype].Any();
            bool bbm = _projectState.DataStore.AnalyticsOther[ActivityType.BlackBerryMessenger].Any(); ;
	        // AnalyticsActivities alone is enough to build the activity node, which then has no
	        // source children.
	        bool any = _projectState.DataStore.AnalyticsActivities.Any();

			if (phones || emails || whatsapp || skype || bbm || any)
			{
				Text = Common.Resources.ResourceService.GetString("ProjectAnalytics");

                ProjectActivityAnalytics analytics = new ProjectActivityAnalytics(_projectState);
				this.Nodes.Add(analytics);

				if (phones)
				{
					analytics.Nodes.Add(new ProjectActivityAnalyticsPhones(_projectState));
				}

				if (emails)
				{
					analytics.Nodes.Add(new ProjectActivityAnalyticsEmails(_projectState));
				}

                if (whatsapp)
                {
                    analytics.Nodes.Add(new ProjectActivityAnalyticsWhatsApp(_projectState));
                }

                if (skype)
                {
                    analytics.Nodes.Add(new ProjectActivityAnalyticsSkype(_projectState));
                }

                if (bbm)
                {
                    analytics.Nodes.Add(new ProjectActivityAnalyticsBlackBerryMessenger(_projectState));
                }
            }
	        else
	        {
				// With no analytics at all, the label becomes the localized title followed by (0).
				Text = string.Format("{0} (0)", Common.Resources.ResourceService.GetString("ProjectAnalytics"));
	        }

			ExpandAll();

		}
    }
}
