using System;
using System.Collections.Generic;
using System.IO;

using Data;
using Data.Files;
using Data.Models;
using Data.Store;
using Infrastructure.Events.Project;
using Logic.Services.CaseInformation;
using Services.Configuration;
using Utils;

namespace Logic.Services.Project
{
    /// <summary>
    /// Cleans every project on load: it tags untagged files when configured to, and drops source
    /// links whose owner is not a model of that project.
    /// </summary>
    public static class ProjectLoadedService
    {
        public static void Initialize()
        {
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;
        }

        private static void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            // get tag uncategorized configuration
            var tagUncategorized = ConfigurationService.GetSection<DataFilesConfig.DataFiles.DataFilesConfiguration>().TagUncategorized;

            // Used as a set of known model ids. Only the keys are read, and the values stay null.
            var modelGuids = new Dictionary<Guid, Model>();

            // cache all model guids
            foreach (IModelCollection modelType in e.ProjectState.DataStore.Models)
            {
                foreach (Model model in modelType)
                {
                    // The indexer is used instead of Add so that an id seen twice (top-level and
                    // inner) does not throw.
                    modelGuids[model.Id] = null;

                    foreach (var innerModel in model.GetInnerModels(true))
                    {
                        // Null inner models are skipped, so they add no id.
                        if (innerModel != null)
                        {
                            modelGuids[innerModel.Id] = null;
                        }
                    }
                }
            }

            foreach (FileSystem fileSystem in e.ProjectState.DataStore.FileSystems)
            {
                HandleUncategorizedFiles(fileSystem, tagUncategorized);

                #region Software version 3.14 release, invalid guid owner in source events

                HandleInvalidSourceEvents(fileSystem, modelGuids);

                #endregion
            }
        }

        /// <summary>
        /// Tags all the leaf nodes of the nodes without proper file category with the "uncategorized" tag.
        /// </summary>
        private static void HandleUncategorizedFiles(FileSystem fileSystem, bool tagUncategorized)
        {
            
            // tag all uncategorized as the preference says
            if (tagUncategorized)
            {
                // iterate over all uncategorized files
                foreach (var uncategorizedNode in fileSystem.GetAllNodes(NodeType.File))
                {
                    // if node isn't categorized, no tags, tag it
                    if (uncategorizedNode.Tags.Count == 0)
                    {
                        // Only file nodes with no tags at all are tagged. A file with any other
                        // tag is left as it is.
                        uncategorizedNode.Tags.Add("Uncategorized");
                    }
                }
            }
        }

        /// <summary>
        /// Software version 3.14 release, invalid guid owner in source events
        /// In this method, some source events are being removed because they refer to model which they shoudn't
        /// . for example: mms attachment in gsm tap
        /// </summary>
        private static void HandleInvalidSourceEvents(FileSystem fileSystem, Dictionary<Guid, Model> modelGuids)
        {
            // One list is reused for every node and cleared at the start of each.
            var sourcesToRemove = new List<SourceEvent>();

            foreach (var node in fileSystem.GetAllNodes())
            {
                sourcesToRemove.Clear();

                foreach(var source in node.SourceModels)
                {
                    var owner = source.Owner;

                    if (owner != null)
                    {
                        // The owner is not among the models of this project's DataStore.
                        if (!modelGuids.ContainsKey(owner.Id))
                        {
                            sourcesToRemove.Add(source);
                        }
                    }
                    else
                    {
                        // A source with no owner is also removed.
                        sourcesToRemove.Add(source);
                    }
                }

                // remove all darty source events
                foreach (var dirty in sourcesToRemove)
                {
                    // Removal waits until enumeration has finished, since changing a standard .NET
                    // collection during its foreach throws.
                    node.SourceModels.Remove(dirty);
                }
            }
        }
    }
}
