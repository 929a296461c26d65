using System;
using System.Collections.ObjectModel;
using Common.Resources;
using Data;
using Data.Reporting;
using Infrastructure.Interfaces.Tree;
using Presentation.ViewModels.Tree;

using Presentation.ProjectTree;

namespace Presentation.ViewModels.NewTree
{
    /// <summary>
    /// Reports node: an "add report" entry followed by one child per report.
    /// </summary>
    public class CategoryReportsNode : BaseCollectionNode
    {
        #region C'Tor
        public CategoryReportsNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid,
            projectState.Reports, parent, ResourceService.GetString("PresentationProjectTreeProjectReportsText"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Reports.png")
        {
            SyncNewItems = true;
            Collection = projectState.Reports;
            // The add-report entry is the first child.
            Nodes.Add(new AddReportNode(projectState, this));
 
        }
        #endregion //C'Tor
          
        #region ITreeNode Implementation
        public override bool CanBeOpened
        {
            get { return false; }
        }

        #endregion

        #region Protected Methods 

        protected override void AfterReset()
        {
            base.AfterReset();

            // A reset removes all children, so the add-report entry is put back at position 0.
            Nodes.Insert(0, new AddReportNode(Data as ProjectState, this));
        }

        protected override bool OnAddItem(object newItem)
        {
            //Add a new report icon, we use this method and not the base one since we are
            //having only a single type of report node (and not like search nodes) we also 
            //don't intend to unregister from this node, so no need to manage the node
            ReportInfo ri = (ReportInfo)newItem;
            this.Nodes.Add(new ReportNode(this.ProjectId, ri, this));

            return true;
        }
        #endregion //Protected Methods
    }
}
