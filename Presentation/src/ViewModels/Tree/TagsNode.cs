using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Common.Resources;
using Infrastructure;
using Infrastructure.Interfaces.Tree;
using Data.Files;
using Data.Tags;
using Infrastructure.Events.Project;
using Logic.Services.Project;

namespace Presentation.ViewModels.Tree
{
  public class TagsNode : BaseNode
  {
    #region Constructors

    public TagsNode(Guid projectId, BaseNode parent) : base(projectId, null, parent, ResourceService.GetString("GlobalTags"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Tags.png")
    {
      IsCountVisible = false;
      Categories = new Dictionary<string, ObservableCollection<Node>>();
      NodeCategory = TreeNodeCategories.Images;

      // Subscribe to tag actions
      EventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);

      // Subscribe to project closing event
      ProjectService.ProjectClosing += OnProjectClosing;
    }
    #endregion

    #region Overrides

    public override Boolean CanBeOpened
    {
      get { return false; }
    }

    #endregion

    #region Members

    protected Dictionary<String, ObservableCollection<Node>> Categories { get; private set; }

    #endregion

    #region Event Handling

    /// <summary>
    /// Undoes both constructor subscriptions so a closed project's node no longer receives tag
    /// events.
    /// </summary>
    protected virtual void OnProjectClosing(Object sender, ProjectEventArgs e)
    {
      // Unsubscribe from tag actions
      EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);

      // Unsubscribe from project closing event
      ProjectService.ProjectClosing -= OnProjectClosing;
    }

    /// <summary>
    /// Tag events may arrive on any thread; tree changes are made only on the node's Dispatcher
    /// thread, queued asynchronously when needed.
    /// </summary>
    protected virtual void OnTagAction(TagActionEventArgs args)
    {
      // Check to see if this event is NOT being fired from the same thread as the provided Dispatcher
      if (Dispatcher.Thread != Thread.CurrentThread)
      {
        // Sync thread calls must be executed against the provided Dispatcher thread
        Dispatcher.BeginInvoke(new Action<TagActionEventArgs>(SyncTagAction), args);
      }
      else
      {
        // Call local tag action handling method
        SyncTagAction(args);
      }
    }

    /// <summary>
    /// The category collection is created before the file system and project checks, so a tag event
    /// that is then ignored still leaves an empty entry in Categories.
    /// </summary>
    protected virtual void SyncTagAction(TagActionEventArgs args)
    {
      ObservableCollection<Node> collection;
      if (!Categories.TryGetValue(args.Tag, out collection))
      {
        collection = new ObservableCollection<Node>();
        Categories.Add(args.Tag, collection);
      }

      var fs = args.Node.FileSystem;
      if (fs == null)
        return;

      var ds = fs.DataStore;
      if (ds == null)
        return;

      // Tags may either be from the current project, or a previous project that was re-opened
      // In case the project is not the current, ignore this event
      if (ProjectId != ds.ProjectState.Guid)
        return;

      HandleTagAction(args.Node, collection, args.Tag, args.Action);
    }

    /// <summary>
    /// Actions other than Add and Remove are ignored.
    /// </summary>
    protected virtual void HandleTagAction(Node node, ObservableCollection<Node> collection, String tag, TagAction action)
    {
      switch (action)
      {
        case TagAction.Add:

          collection.Add(node);

          // It's a new tag, add it
          if (collection.Count == 1)
          {
            var newNode = new TagNode(ProjectId, collection, this, tag, "pack://application:,,,/Presentation;component/Resources/Images/Tree/Tag.png");
            Nodes.BeginBulkOperation();
            Nodes.Add(newNode);
            Nodes.Sort();
            Nodes.EndBulkOperation();
          }
          break;

        case TagAction.Remove:

          collection.Remove(node);

          // Remove tag
          if (collection.Count == 0)
          {
            Categories.Remove(tag);
            for (var i = 0; i < Nodes.Count; i++)
            {
              if (Nodes[i].Data == collection)
                Nodes.RemoveAt(i);
            }
          }
          break;
      }
    }
 
    #endregion
  }
}
