/*
 * Project-tree node for a project's extraction data. It is always openable, carries the project's
 * Guid, and passes content requests with their display method to ExtractionDataController.
 */
using System;
using System.Collections.Generic;
using Common.Resources;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Presentation.DataControllers;

namespace Presentation.ProjectTree
{
    internal class ProjectExtractionData : ProjectNode
    {
        public ProjectExtractionData(ProjectState projectState)
            : base(ProjectNodeType.ExtractionData, ResourceService.GetString("PresentationProjectTreeProjectExtractionDataExtractionData"))
        {
            ProjectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ExtractionDataController.GetDataContents(ProjectState, displayMethod);
        }

        /// <summary>
        /// Reuses the project state's Guid, so this node's identity follows the project it was
        /// built for.
        /// </summary>
        public override Guid Guid
        {
            get { return ProjectState.Guid; }
        }

        public ProjectState ProjectState { get; private set; }

        internal override bool CanOpen
        {
            get { return true; }
        }
    }
}
