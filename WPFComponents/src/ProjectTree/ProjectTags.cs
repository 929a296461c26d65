/*
 * Tree node that sorts tagged file nodes into one group node per tag, held in a dictionary keyed
 * by tag. The constructor resolves the event aggregator through ServiceManager, subscribes to
 * TagActionEvent and to project closing, and creates the empty dictionary. HandleTagAction creates
 * a group the first time a tag is added and puts the owning node into that group's file list; on
 * removal it either drops the group or takes the owner out of it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WPFComponents.Properties;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Files;
using Data.Tags;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;

namespace WPFComponents.ProjectTree
{
    internal class ProjectTags : ProjectNode
    {
        private readonly IEventAggregator _eventAggregator;

        public ProjectTags()
            : base(ProjectNodeType.TagCollection, ResourceService.GetString("GlobalTags"))
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                // Throwing here means this node can never exist without an event aggregator.
                throw new Exception("IEventAggregator is missing");
            }

            _eventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);

            ProjectService.ProjectClosing += OnProjectClosing;

            TagGroups = new Dictionary<string, ProjectTagGroup>();
        }

        private void OnTagAction(TagActionEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Add creates the group the first time a tag is seen and reuses it after that. Remove does
        /// nothing for an unknown tag. It drops the group from the dictionary when the group's
        /// Nodes collection is empty, and otherwise removes the owner from the group's FileNodes.
        /// </summary>
        private void HandleTagAction(Node owner, string tag, TagAction action)
        {
            switch (action)
            {
                case TagAction.Add:
                    ProjectTagGroup tagGroup;
                    if (!TagGroups.TryGetValue(tag, out tagGroup))
                    {
                        tagGroup = new ProjectTagGroup(tag);
                        TagGroups.Add(tag, tagGroup);
                    }
                    tagGroup.FileNodes.Add(owner);
                    break;
                case TagAction.Remove:
                    if (!TagGroups.TryGetValue(tag, out tagGroup))
                    {
                        return;
                    }

                    if (tagGroup.Nodes.Count == 0)
                    {
                        TagGroups.Remove(tag);
                    }
                    else
                    {
                        tagGroup.FileNodes.Remove(owner);
                    }
                    break;
            }
        }

        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {

        }

        /// <summary>
        /// Created in the constructor with the default string comparer, so tag keys are compared
        /// case-sensitively.
        /// </summary>
        private IDictionary<string, ProjectTagGroup> TagGroups { get; set; }
    }
}
