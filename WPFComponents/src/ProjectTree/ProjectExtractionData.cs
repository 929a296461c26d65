/*
 * Tree node for the project's extraction data. It can always be opened, takes its contents from
 * ExtractionDataController for the held ProjectState, and uses that state's Guid as its own
 * identity.
 */
using WPFComponents.DataControllers;
using Data;
using Data.Core;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using System;
using System.Collections.Generic;

namespace WPFComponents.ProjectTree
{
    internal class ProjectExtractionData : ProjectNode
    {
        public ProjectExtractionData(ProjectState projectState)
            : base(ProjectNodeType.ExtractionData, Common.Resources.ResourceService.GetString("PresentationProjectTreeProjectExtractionDataExtractionData"))
        {
            ProjectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ExtractionDataController.GetDataContents(ProjectState, displayMethod);
        }

        public override Guid Guid
        {
            get
            {
                return ProjectState.Guid;
            }
        }

        /// <summary>
        /// Set once in the constructor; both Guid and GetDataContents read it.
        /// </summary>
        public ProjectState ProjectState { get; private set; }

        internal override bool CanOpen
        {
            get
            {
                return true;
            }
        }
    }
}
