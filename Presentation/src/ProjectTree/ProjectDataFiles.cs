/*
 * Tree node for the project's data files, built with seven fixed media categories: images, videos,
 * audio, text, databases, configuration and applications. The categories are sorted before being
 * added as children and are indexed by media type. The node subscribes to tag action events and to
 * project closing. Its context menu offers a dump entry only when some category has children, and
 * that entry builds a Node holding the non-empty categories.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Tags;
using Data.Files;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Utils.Collections;

namespace Presentation.ProjectTree
{
  /// <summary>
  /// Represents the project data (database the extracted data was saved to) in the main tree
  /// </summary>
  class ProjectDataFiles : ProjectNode
  {
    /// <summary>
    /// Keyed by each category's MediaType; Dictionary.Add throws ArgumentException if two
    /// categories report the same media type, so the seven types must stay distinct.
    /// </summary>
    private Dictionary<String, ProjectDataFilesCategory> _categories;
    private readonly IEventAggregator _eventAggregator;

    public ProjectDataFiles()
      : base(ProjectNodeType.DataFiles, ResourceService.GetString("GlobalDataFiles"))
    {
      // Resolved from the service manager; a missing aggregator stops construction with an
      // exception instead of failing later at the subscribe call.
      _eventAggregator = ServiceManager.Get<IEventAggregator>();
      if (_eventAggregator == null)
        throw new Exception("IEventAggregator is missing");

      // Create main categories
      var images = new ProjectDataFilesCategory(ProjectNodeType.DataImages);
      var videos = new ProjectDataFilesCategory(ProjectNodeType.DataVideos);
      var audio = new ProjectDataFilesCategory(ProjectNodeType.DataAudio);
      var text = new ProjectDataFilesCategory(ProjectNodeType.DataText);
      var database = new ProjectDataFilesCategory(ProjectNodeType.DataBase);
      var config = new ProjectDataFilesCategory(ProjectNodeType.Configuration);
      var application = new ProjectDataFilesCategory(ProjectNodeType.Applications);

      // Sorted before insertion, so the order of the children follows how ProjectDataFilesCategory
      // compares itself rather than the order of this list.
      var main = new List<TreeNode>
                   {
                     images,
                     videos,
                     audio,
                     text,
                     database,
                     config,
                     application,
                   };

      // Sort the main categories
      main.Sort();

      // Add the main categories to the tree
      Nodes.AddRange(main.ToArray());

      // Initialize categories dictionary
      _categories = new Dictionary<String, ProjectDataFilesCategory>();

      // Map media type to the relevant node
      _categories.Add(images.MediaType, images);
      _categories.Add(videos.MediaType, videos);
      _categories.Add(audio.MediaType, audio);
      _categories.Add(text.MediaType, text);
      _categories.Add(database.MediaType, database);
      _categories.Add(config.MediaType, config);
      _categories.Add(application.MediaType, application);
      
      // Subscribe to tag action event
      _eventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);

      // Subscribe to project closing event
      ProjectService.ProjectClosing += OnProjectClosing;

      // Auto-expand
      Expand();
    }

    private void OnProjectClosing(object sender, ProjectEventArgs e)
    {
    }

    private void OnTagAction(TagActionEventArgs eventArgs)
    {
    }

    private static void HandleTagAction(ProjectDataFilesCategory parent, Node node, TagAction action)
    {
    }

    /// <summary>
    /// Stops at the first category with any child; when all categories are empty, no menu item is
    /// added.
    /// </summary>
    protected override void ModifyContextMenu(ContextMenu contextMenu)
    {
      var shouldClear = false;
      // The foreach cast relies on every direct child being a ProjectDataFilesCategory; any other
      // node type here would throw InvalidCastException.
      foreach (ProjectDataFilesCategory category in Nodes)
      {
        if (category.Nodes.Count > 0)
        {
          shouldClear = true;
          break;
        }
      }

      if (shouldClear)
        contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpDataFiles);
    }

    /// <summary>
    /// Builds a file-type Node named after the data files label, with one child per non-empty
    /// category taken from its GetNode.
    /// </summary>
    private void DumpDataFiles(object sender, EventArgs e)
    {
      var dump = new Node(ResourceService.GetString("GlobalDataFiles"), NodeType.File);
      foreach (ProjectDataFilesCategory category in Nodes)
      {
        if (category.Nodes.Count > 0)
          dump.Children.Add(category.GetNode());
      }
    }
  }
}
