/*
 * Top analytics category node of the project tree: it starts expanded, is marked as a main node,
 * and creates its single child, the project analytics node, in its constructor.
 */
#region Using Directives

using System;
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
using Data.Analytics;
using Data;

#endregion

namespace WPFComponents.ViewModels.Tree
{
    public class AnalyticsNode : BaseNode
    {
        public AnalyticsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("TreeCategoryAnalytics"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Analytics.png")
        {
            IsExpanded = true;
            IsMainNode = true;
            NodeCategory = TreeNodeCategories.Analytics;

            // First lets create a project node
            var projectAnalyticsNode = new ProjectAnalyticsNode(project, this);
            // The child receives this node as its parent, so the whole analytics subtree hangs
            // under this category.
            Nodes.Add(projectAnalyticsNode);
        }

        #region Public Properties

        public override bool CanBeOpened
        {
            get
            {
                // The category itself has no document; only its children can be opened.
                return false;
            }
        }

        #endregion
    }
}
