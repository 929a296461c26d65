/*
 * Builds the root node of a project's file systems, with one FileSystemNode child per FileSystem
 * in the collection, created in collection order. The collection is always assigned as the child
 * source, and the node always reports itself as not empty and never openable.
 */
using System;
using System.Windows;
using Common.Resources;
using Data;
using Data.Files;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Carving;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Commands;
using Services.Logger;
using Services.Trace;
using System.Linq;
using WPFComponents.Commands;
using WPFComponents.DataControllers;
using WPFComponents.Services.FileSystemDump;

namespace WPFComponents.ViewModels.Tree
{
    public class FileSystemsNode : BaseCollectionNode
    {
        /// <summary>
        /// Sorting, count visibility and the category are set before BuildNodes, so children are
        /// added in sorted order as they are created.
        /// </summary>
        public FileSystemsNode(Guid projectId, FileSystemCollection fileSystemCollection, BaseNode parent)
            : base(
            projectId, fileSystemCollection, parent, ResourceService.GetString("GlobalFileSystems"),
            "pack://application:,,,/WPFComponents;component/Resources/fileSystems.png")
        {
            NodeCategory = TreeNodeCategories.FileSystems;
            IsNaturalSort = true;
            IsCountVisible = false;
            KeepNodesSorted = true;
            // REMARKS: Distinguish from other collections: File systems is always collection regardless of Nodes
            // ReSharper disable once DoNotCallOverridableMethodsInConstructor
            Collection = fileSystemCollection;
            
            // ReSharper disable once DoNotCallOverridableMethodsInConstructor
            BuildNodes();
        }

        public override bool CanBeOpened
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike FileSystemNode.BuildNodes, this has no null check, because the constructor has
        /// already assigned the collection.
        /// </summary>
        protected void BuildNodes()
        {
            for (int i = 0; i < Collection.Count; i++)
            {
                OnAddItem(Collection[i]);
            }

            RefreshIsEmpty();
        }

        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Each item must be a FileSystem; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            AddNode(new FileSystemNode(ProjectId, (FileSystem) newItem, this));
            return true;
        }        
    }
}
