#region Using Directives

using System;
using DataStore;
using Infrastructure.Interfaces.Data;
using Infrastructure;
using Infrastructure.Interfaces.Plugin;
using Infrastructure.Menu;
using Infrastructure.Attributes;
using Infrastructure.Commands;
using Common.Resources;
using Utils.DebugUtils;
using Logic.DataContent;
using Infrastructure.Services.Tree;
using WPFComponents.Presenters;
using WPFComponents.ModelPresenter;
using WPFComponents.Helpers;
using WPFComponents.ViewModels.Tables;
using Utils.Logging;
using WPFComponents.Converters;
using System.Windows;
using Infrastructure.Events;
using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter.DataPresenter;
using Microsoft.Practices.Prism.Events;
using Infrastructure.Events.Project;
using Infrastructure.Events.Cases;
using WPFComponents.Usefull_Classes.Converters;
using Data.Analytics;

#endregion

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Top-level analytics category; it only groups children and cannot be opened itself.
    /// </summary>
    public class AnalyticsNode : BaseNode
    {
        public AnalyticsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("TreeCategoryAnalytics"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Analytics.png")
        {
            IsExpanded = true;
            IsMainNode = true;
            NodeCategory = TreeNodeCategories.AnalyticsMain;

            // First lets create a project node
            var projectAnalyticsNode = new ProjectAnalyticsNode(project, this);
            // Only the project node is added here; it fills in its own children once analytics
            // finish computing.
            Nodes.Add(projectAnalyticsNode);
        }

        #region Public Properties

        public override bool CanBeOpened
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
