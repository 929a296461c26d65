using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Logic.Services.Reports;

namespace WPFComponents.WPFTreeView
{
    /// <summary>
    /// A folder of data files in the folder tree: its files in Data, its sub-folders in Nodes.
    /// Checked means its files are in reports: checking a folder includes or excludes all the
    /// files below it, and Refresh reads the states back from the report exclusions (a folder
    /// with some files in and some out is neither checked nor unchecked).
    /// </summary>
    public class TreeViewNodeDataFileItemVM : TreeviewNodeVM<Node>
    {
        public TreeViewNodeDataFileItemVM(string text)
            : base(text)
        {
            Data = new ObservableCollection<Node>();
        }

        /// <summary>
        /// The ids of the files in this folder and below.
        /// </summary>
        public override IEnumerable<System.Guid> ItemIds
        {
            get { return AllFiles().Select(n => n.Id); }
        }

        /// <summary>
        /// The number of files in this folder and below.
        /// </summary>
        public int TotalItemsCount
        {
            get { return Data.Count + Nodes.OfType<TreeViewNodeDataFileItemVM>().Sum(n => n.TotalItemsCount); }
        }

        /// <summary>
        /// The files' states come from the exclusions, which already hold the change.
        /// </summary>
        public override void SelectItems(ICollection<object> items, bool isChecked)
        {
            Refresh();
        }

        public override void Refresh()
        {
            var exclusionManager = GetExclusionManager();
            if (exclusionManager != null)
            {
                RefreshChecked(exclusionManager);
            }
        }

        protected override void OnChecked(bool? isChecked, ITreeviewNode source)
        {
            foreach (var node in Nodes.OfType<TreeViewNodeDataFileItemVM>())
            {
                node.SetCheckedDown(isChecked);
            }

            var root = GetRootNode(this) as TreeViewNodeDataFileItemVM;
            if (root != null)
            {
                root.OnFolderCheckedChanged(source, isChecked == true);
            }
        }

        private void SetCheckedDown(bool? isChecked)
        {
            SetChecked(isChecked, true);
            foreach (var node in Nodes.OfType<TreeViewNodeDataFileItemVM>())
            {
                node.SetCheckedDown(isChecked);
            }
        }

        /// <summary>
        /// Sets this folder's state from its files and sub-folders and returns it.
        /// </summary>
        private bool? RefreshChecked(ExclusionManager exclusionManager)
        {
            var states = Data.Select(n => (bool?)!exclusionManager.IsExcluded(n.Id))
                             .Concat(Nodes.OfType<TreeViewNodeDataFileItemVM>().Select(n => n.RefreshChecked(exclusionManager)))
                             .ToList();
            bool? state = states.Count == 0 ? IsChecked
                        : states.All(s => s == true) ? true
                        : states.All(s => s == false) ? (bool?)false
                        : null;
            if (state != IsChecked)
            {
                SetChecked(state, true);
            }
            return state;
        }

        private IEnumerable<Node> AllFiles()
        {
            return Data.Concat(Nodes.OfType<TreeViewNodeDataFileItemVM>().SelectMany(n => n.AllFiles()));
        }

        private static ExclusionManager GetExclusionManager()
        {
            var reportService = ServiceManager.Get<ReportService>();
            return reportService != null ? reportService.ExclusionManager : null;
        }
    }
}
