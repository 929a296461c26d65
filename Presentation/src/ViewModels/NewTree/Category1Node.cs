/*
 * Tree node for a project that can't itself be opened. At construction it gets two fixed children,
 * first a carving node and then a malware node.
 */
using System;
using Data;
using Data.Store;
using Presentation.ViewModels.Tree;
using Common.Resources;
using Presentation.Workspace.Command;
using Presentation;
using Infrastructure.Interfaces.Tree;
using Infrastructure;
using Interfaces.Data;

namespace Presentation.ViewModels.NewTree
{
    public class Category1Node : BaseNode
    {
        /// <summary>
        /// The project's Guid serves as the node id and the project as the node's data, which
        /// Project reads back. A null project fails at project.Guid.
        /// </summary>
        public Category1Node(ProjectState project, BaseNode parent)
            : base(project.Guid,project,parent,"Category1")
        {
            BuildBasicNodes();
        }

        public ProjectState Project
        {
            get { return Data as ProjectState; }
        }

        public override bool CanBeOpened
        {
            get
            {
                return false;
            }
        }

        private void BuildBasicNodes()
        {
            var project = Project;
            

            // CARVED RESULTS
            this.Nodes.Add(new CarvingNode(project, this));


            // MALWARE
            this.Nodes.Add(new MalwareNode(project,this));
        }
    }
}
