/*
 * Shows tree data in a WPF tree view after an asynchronous load. LoadData builds a view model from
 * lazy-load tree content and initializes it right away only if the view is active; otherwise
 * OnSelected initializes it on first selection. When loading finishes, the view's open-item
 * command is wired to the model's OpenNodeCommand.
 */
using Common.Resources;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Media;
using WPFComponents.Core;
using WPFComponents.DataBinding.DataFiles;
using WPFComponents.ViewModels;
using WPFComponents.WPFTreeView;

namespace WPFComponents.DataDisplay.TreeViews
{
    internal class TreeViewFolderDisplayViewContent : AbstractAsyncViewContent<TreeViewFolderDisplayController>
    {
        private readonly WPFTreeView.WPFTreeView _view;
        private WpfTreeFolderViewModel _viewModel;

        /// <summary>
        /// Title text is read from resources once, when the instance is created.
        /// </summary>
        private string _title = ResourceService.GetString("WpfTreeViewFolderView");

        public TreeViewFolderDisplayViewContent()
        {
            _view = new WPFTreeView.WPFTreeView();
        }

        protected override System.Windows.FrameworkElement View
        {
            get { return _view; }
        }

        protected override object ViewModel
        {
            get { return _viewModel; }
        }

        protected override void LoadData(object param)
        {
            base.LoadData(param);
            if (param is IDataContent)
            {
                // Content of any other type leaves the view model unset.
                var d = param as LazyLoadDataContent<ITreeviewData>;
                if (d != null)
                {
                    _viewModel = new WpfTreeFolderViewModel( d.InitializeData);
                    if(IsActivated)
                        _viewModel.Initialize();
                }
            }
        }

        protected override void LoadDataDone()
        {          
            // Needs LoadData to have created the view model.
            _view.OpenTreeViewItemCommand = _viewModel.OpenNodeCommand;            
            base.LoadDataDone();
        }

        public override void OnSelected()
        {
            // An active view returns early, skipping both the deferred Initialize and the base
            // call.
            if (IsActivated)
            {
                return;
            }
            if (_viewModel != null)
            {
                _viewModel.Initialize();
            }
            base.OnSelected();
        }

        protected override string GetTitle()
        {
            return _title;
        }
    }
}
