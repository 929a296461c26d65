/*
 * Builds a checkable tree of watch-list data types: a root with two branches, one filled by
 * reflection from Model subclasses in an assembly beside the application and one from a fixed list
 * of file categories. Initialize links each child to its parent and passes child IsDirty notices
 * upward. Checking a node pushes the value down to its children and recomputes each ancestor as
 * true, false or null for mixed. SetTagsChecked and ResetIsDirty record the current check state as
 * the baseline that IsDirty compares against.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Common.Resources;
using Data.Models;
using Data.Tags;
using Services.Application;
using ViewModels;

namespace WPFComponents.WatchList.ViewModels
{
    public class TreeDataTypeNodeVM : INotifyPropertyChanged
    {
        #region Fields

        private const string DataDllName = "Data.dll";

        #region backing fields

        /// <summary>
        /// While false, SetIsChecked copies each new value into the baseline and IsDirty reports
        /// false; constructors set it true, and it is cleared only while a baseline is rebuilt.
        /// </summary>
        private bool _isInitialized;
        private bool? _isChecked = true;
        /// <summary>
        /// Baseline for IsDirty; while it is null, only a checked state counts as a change.
        /// </summary>
        private bool? _originalIsChecked;
        /// <summary>
        /// Assigned by Initialize; stays null for the root, so recomputation stops there.
        /// </summary>
        private TreeDataTypeNodeVM _parent;

        #endregion
        #endregion

        #region Public API

        /// <summary>
        /// Initialize must run after both branches are assigned, or no parent links or change
        /// relays exist. The result is a one-element list holding the root.
        /// </summary>
        public static List<TreeDataTypeNodeVM> CreateNewWatchListTypeTree()
        {
            var datafiles = GetDataFilesChildren().ToList();
            datafiles.Sort(Compare);
            var tree = new TreeDataTypeNodeVM(ResourceService.GetString("GlobalExtraction"))
                          {
                              IsInitiallySelected = true,
                              Children = 
                              {
                                  new TreeDataTypeNodeVM(ResourceService.GetString("GlobalAnalyzedData")) {Children = GetModelNodesChildren().OrderBy(c=>c.Caption).ToList()},
                                  new TreeDataTypeNodeVM(ResourceService.GetString("GlobalDataFiles")) {Children = datafiles}
                              }
                          };
            tree.Initialize();
            return new List<TreeDataTypeNodeVM> { tree };
        }

        /// <summary>
        /// Sorts the node tagged "uncategorized" after every other node and orders the rest by
        /// their localized captions; for example, Uncategorized against Audio returns 1.
        /// </summary>
        private static int Compare(TreeDataTypeNodeVM x, TreeDataTypeNodeVM y)
        {
            // Tags are lowercased in the constructor, so the comparison uses the lowercase form.
            if (x.Tag == "Uncategorized".ToLower())
                return 1;
            if (y.Tag == "Uncategorized".ToLower())
                return -1;
            return x.Caption.CompareTo(y.Caption);
        }

        private static IEnumerable<TreeDataTypeNodeVM> GetDataFilesChildren()
        {
            yield return new TreeDataTypeNodeVM("Image");
            yield return new TreeDataTypeNodeVM("Video");
            yield return new TreeDataTypeNodeVM("Audio");
            yield return new TreeDataTypeNodeVM("Text");
            yield return new TreeDataTypeNodeVM("Database");
            yield return new TreeDataTypeNodeVM("Configuration");
            yield return new TreeDataTypeNodeVM("Application");
            yield return new TreeDataTypeNodeVM("Document");
            yield return new TreeDataTypeNodeVM("Uncategorized");
        }

        /// <summary>
        /// The iterator is lazy, so the assembly is loaded only when the caller enumerates it. If
        /// the file is missing, the branch gets no children. Types without ModelAttribute, or
        /// marked as inner models, are skipped.
        /// </summary>
        private static IEnumerable<TreeDataTypeNodeVM> GetModelNodesChildren()
        {
            var filename = System.IO.Path.Combine(ApplicationService.RunPath, DataDllName);
            if (System.IO.File.Exists(filename))
            {
                var dataAssembly = Assembly.LoadFrom(filename);
                foreach (var type in dataAssembly.GetTypes().Where(x => x.IsSubclassOf(typeof(Model))))
                {
                    var modelAttr = (ModelAttribute)Attribute.GetCustomAttribute(type, typeof(ModelAttribute));
                    if (modelAttr == null || modelAttr.IsInnerModel)
                        continue;

                    yield return new TreeDataTypeNodeVM(type);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first and reports tags only from checked leaves. A branch's own tag
        /// is never returned, even when the branch is checked.
        /// </summary>
        public static IEnumerable<string> GetSelectedTagsWithinTree(TreeDataTypeNodeVM tree)
        {
            if (tree.Children.Count == 0)
            {
                if (tree.IsChecked == true)
                    yield return tree.Tag;
            }
            else
            {
                foreach (var child in tree.Children)
                {
                    foreach (var selectedTag in GetSelectedTagsWithinTree(child))
                    {
                        yield return selectedTag;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a model that represents a genuine tag (Entity Type).
        /// </summary>
        private TreeDataTypeNodeVM(string tag)
        {
            Caption = MediaTags.GetLocalizedName(tag);
            Tag = tag.ToLower();
            Children = new List<TreeDataTypeNodeVM>();
            _isInitialized = true;
        }

        /// <summary>
        /// Creates a tree model that represents an Entity.
        /// </summary>
        private TreeDataTypeNodeVM(Type type)
        {
            // Falls back to the raw type name when no plural caption is found.
            var typeCaptionFromResources = ViewModelService.GetPluralName(type);
            Caption = string.IsNullOrEmpty(typeCaptionFromResources) ? type.Name : typeCaptionFromResources;
            Tag = type.Name.ToLower();
            Type = type;
            Children = new List<TreeDataTypeNodeVM>();
            _isInitialized = true;
        }

        /// <summary>
        /// finish initializing the hierarchy
        /// </summary>
        public void Initialize()
        {
            // Called recursively down the tree, once the Children lists are complete.
            foreach (var child in Children)
            {
                child._parent = this;
                child.PropertyChanged += ChildrenPropertyChanged;
                child.Initialize();
            }
        }

        /// <summary>
        /// Resets the IsDirty flag to initial state
        /// </summary>
        public void ResetIsDirty()
        {
            // Turning the flag off makes IsDirty false while the baseline is copied, and the
            // notice raised here reports that state. Children are reset before the flag is
            // restored.
            _isInitialized = false;
            _originalIsChecked = IsChecked;
            OnPropertyChanged("IsDirty");

            if (Children != null && Children.Count() > 0)
            {
                foreach (var child in Children)
                {
                    child.ResetIsDirty();
                }
            }
            _isInitialized = true;
        }

        /// <summary>
        /// Relays the notice so that subscribers to the root hear about dirty changes at any depth.
        /// </summary>
        private void ChildrenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDirty")
                OnPropertyChanged("IsDirty");
        }

        public List<TreeDataTypeNodeVM> Children { get; private set; }
        public bool IsInitiallySelected { get; private set; }
        public string Tag { get; private set; }
        public Type Type { get; private set; }
        public string Caption { get; private set; }

        /// <summary>
        /// Dirty when any descendant is dirty or when the own state differs from the baseline. For
        /// example, a baseline of true and a current value of null (mixed) counts as dirty.
        /// </summary>
        public bool IsDirty => _isInitialized &&
                               (Children.Count(c => c.IsDirty) > 0 ||
                                (_originalIsChecked == null && _isChecked == true) ||
                                (_originalIsChecked != null && (_isChecked != _originalIsChecked)));
        public BitmapImage Icon { get; private set; }

        /// <summary>
        /// Gets or sets IsChecked
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }
        #endregion

        #region Private Implementation

        /// <summary>
        /// The early return on an unchanged value stops the recursion between parents and children.
        /// Children are updated with updateParent false so that each one does not re-verify the
        /// parent. A null (mixed) value is never pushed down.
        /// </summary>
        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked)
                return;

            _isChecked = value;
            if (!_isInitialized)
                _originalIsChecked = _isChecked;

            if (updateChildren && _isChecked.HasValue)
                Children.ForEach(c => c.SetIsChecked(_isChecked, true, false));

            if (updateParent && _parent != null)
                _parent.VerifyCheckState();

            OnPropertyChanged("IsChecked");
            OnPropertyChanged("IsDirty");
        }

        /// <summary>
        /// Derives the state from the children. true, true, false gives null; all true gives true;
        /// no children gives null. It then updates itself without touching the children and
        /// continues upward.
        /// </summary>
        private void VerifyCheckState()
        {
            bool? state = null;
            for (var i = 0; i < Children.Count; i++)
            {
                var current = Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }

            // updateChildren is false here so that a mixed result does not overwrite the
            // children's individual states.
            SetIsChecked(state, false, true);
        }

        #region PCH

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetTagsChecked(IEnumerable<string> tagNames)
        {
            _isInitialized = false;
            // The tag is stripped of spaces and lowercased, and Contains matches exactly, so the
            // names passed in must use that same form.
            var tagName = this.Tag.Replace(" ", "").ToLower();
            // Setting this also pushes the value to the children. The loop below then gives each
            // child its own match, and each change re-verifies the ancestors.
            IsChecked = tagNames.Contains(tagName);
            _originalIsChecked = IsChecked;
            if (this.Children != null && this.Children.Count() > 0)
            {
                foreach (var child in this.Children)
                {
                    child.SetTagsChecked(tagNames);
                }
            }
            _isInitialized = true;
        }

        #endregion
    }

    #endregion

}
