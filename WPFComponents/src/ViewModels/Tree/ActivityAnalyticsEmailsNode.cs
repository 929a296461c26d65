/*
 * Builds a project tree's Emails node, expanded from the start, with one child per email sender.
 * Each child gets that sender's activity list from the project's data store.
 */
using Common.Resources;
using Data;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Represents node for emails activities
    /// </summary>
    public class ActivityAnalyticsEmailsNode : BaseNode
    {
        public ActivityAnalyticsEmailsNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState, parent, ResourceService.GetString("GlobalEmails"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Email.png")
        {
            IsExpanded = true;
            // Creating branches per email sender
            foreach (var emailSender in projectState.DataStore.AnalyticsEmails)
            {
                // The sender key becomes the child's title; the child uses a fallback title when
                // the key is blank.
                Nodes.Add(new ActivityAnalyticsEmailNode(ProjectId, projectState.DataStore.AnalyticsEmails[emailSender.Key], this, emailSender.Key));
            }
        }
    }
}
