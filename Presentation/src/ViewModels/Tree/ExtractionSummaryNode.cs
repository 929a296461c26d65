using System.Collections.Generic;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Presentation.DataControllers;
using Infrastructure.Data;
using Data.Reporting;
using Common.Resources;

namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// Represents a node wich holds extraction summary datacontents
    /// </summary>
    public class ExtractionSummaryNode : BaseNode
    {
        /// <summary>
        /// Initializes a new instance of ExtractionSummaryNode.
        /// </summary>
        /// <param name="projectState">The project state.</param>
        /// <param name="parent">The parent.</param>
        public ExtractionSummaryNode(ProjectState projectState, BaseNode parent) 
            : base(projectState.Guid, projectState, parent, ResourceService.GetString("PresentationProjectTreeProjectExtractionDataExtractionData"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/ExtractionSumarry.png")
        {
            // The category lets the root find this node through GetNode(nodeType, data).
            NodeCategory = TreeNodeCategories.ExtractionSummary;
        }

        #region properties

        /// <summary>
        /// Gets a value indicating if the node can be opened (i.e. shows its contents on data area)
        /// </summary>
        public override bool CanBeOpened
        {
            get
            {
                // This node always opens, even though it has no children, because its content
                // comes from the project state rather than from its child nodes.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating if the node is empty.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                // Overridden to always report content, so the setter in the base class has no
                // visible effect here.
                return false;
            }
        }
        #endregion       
    
        #region methods

        /// <summary>
        /// Gets the content which is used when the node is opened.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Data is the ProjectState passed in the constructor; the cast yields null for any
            // other data.
            return ExtractionDataController.GetDataContents(Data as ProjectState, displayMethod);
        }

        #endregion        
    }
}
