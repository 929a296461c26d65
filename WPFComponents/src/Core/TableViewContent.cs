using System.Windows;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using WPFComponents.Services.Layout;
using WPFComponents.ImageTable;
using WPFComponents.WPFGrid;
using Common.Resources;

namespace WPFComponents.Core
{
    /// <summary>
    /// View Content for Table viewing
    /// </summary>
    /// <typeparam name="TController">Type of the view controller</typeparam>
    public abstract class TableViewContent<TController> : AbstractAsyncViewContent<TController> where TController : class, IController
    {
        /// <summary>
        /// Default title for tables. It is better to use the real name of the table, but if
        /// if one is not supplied, then we use this.
        /// </summary>
        protected static readonly string DefaultTitle = ResourceService.GetString("GlobalTableView");

        /// <summary>
        /// UI element which will show the table. It is a member so that the derived
        /// classes can set it with special handling routines
        /// </summary>
        private ImageTableView _imageTableView;

        /// <summary>
        /// The view that will be initialized.
        /// </summary>
        protected override FrameworkElement View
        {
            get { return ImageTableView; }
        }
        
        /// <summary>
        /// Gets the view of the image table. Generates new view if required.
        /// </summary>
        protected ImageTableView ImageTableView
        {
            get
            {
                if (_imageTableView != null) return _imageTableView;
                // The view is created on first access, so View and ImageTableView always return
                // the same instance until it is replaced.
                _imageTableView = new ImageTableView {DataContext = null};
                return _imageTableView;
            }

            set { _imageTableView = value; }
        }

        /// <summary>
        /// The DataTable attached to the view
        /// </summary>
        public ITableData TableData { get; set; }

        /// <summary>
        /// Return title from the data content
        /// </summary>
        /// <returns>Title</returns>
        protected override string GetTitle()
        {
            return DefaultTitle;
        }

        /// <summary>
        /// Initialize the table data
        /// </summary>
        /// <param name="param"></param>
        protected override void LoadData(object param)
        {
            base.LoadData(param);

            var content = param as IDataContent;
            if (content != null)
            {
                // This cast yields null for any other IDataContent, and the next line then throws
                // inside the task; the continuation logs the error.
                var data = param as LazyLoadDataContent<ITableData>;
                TableData = data.InitializeData;
            }
        }

        /// <summary>
        /// After the data has been loaded, we apply the table layout
        /// </summary>
        protected override void LoadDataDone()
        {
            // Apply the layout (it was found already in the initialization)
            ImageTableView.ViewLayout = TableData.Layout;
            // The layout is assigned before the base shows the view, so the table first appears
            // with its saved columns.
            base.LoadDataDone();
        }

        /// <summary>
        /// Dispose the view
        /// </summary>
        /// <param name="disposing">True = destroy all, False = Garbage collector is on the way</param>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            // The getter recreates a view when the field is null, so this check is always true.
            if (disposing && ImageTableView != null)
            {
                // Refresh the layout. This updates things like the current column widths, clumns set, etc.
                ImageTableView.RefreshLayout();
                var currentImgView = ImageTableView.ViewLayout;

                // The layout is stored only when saving is enabled for it and the user changed it.
                if (currentImgView != null && currentImgView.SaveChanges && currentImgView.HasChanges)
                {
                    Services.Layout.LayoutService.SetModelLayout(currentImgView);
                }
                ImageTableView.Dispose();
                // Clearing the field means a later View access builds a new view and never returns
                // the disposed one.
                ImageTableView = null;
            }
            base.Dispose(disposing);
        }
    }
}
