/*
 * Tree node for a project's extraction summary: it stores the ProjectState as its data, keyed by
 * the project's Guid, and hands content building to ExtractionDataController.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;
using Common.Resources;
using System.Collections.Generic;
using Data;
using System;

namespace WPFComponents.ViewModels.Tree
{
    public class ExtractionSummaryNode : BaseNode
    {
        /// <summary>
        /// projectState must not be null, since its Guid is read while the base constructor call is
        /// built.
        /// </summary>
        public ExtractionSummaryNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState, parent, ResourceService.GetString(@"PresentationProjectTreeProjectExtractionDataExtractionData"), "pack://application:,,,/WPFComponents;component/Resources/ExtractionSummary.png")
        {
            NodeCategory = Infrastructure.TreeNodeCategories.ExtractionSummary;
        }

        public override bool CanBeOpened
        {
            get
            {
                // Always openable, whatever the extraction data holds.
                return true;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // Never reported empty, so the node shows as having content.
                return false;
            }
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Data is cast with as, so a value that is not a ProjectState reaches the controller
            // as null.
            return ExtractionDataController.GetDataContents(this.Data as ProjectState, displayMethod);
        }
    }
}
