/*
 * Adds an export of location rows to the model data grid. InitializeCommands creates the export
 * command and a parameterless action that drives it. InitializeMenuButtons shows the export button
 * only when the grid's model type is Location or derives from it. Initialize hands the project to
 * the export command after base initialization. When the context menu opens on a row and the
 * button is shown, an entry bound to ExportLocations is added; it exports the multi-selection if
 * there is one, otherwise the single selected item.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using WPFComponents.ExportCommands;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
    public class LocationsDataGridVM : ModelDataGridVM
    {
        /// <summary>
        /// Backs ShowExportLocationsButton; it is set in InitializeMenuButtons and also gates the
        /// context menu entry.
        /// </summary>
        private bool _showExportLocationsButton;

        #region Commands

        /// <summary>
        /// Created in InitializeCommands as an ExportLocationsToKmlCommand. Initialize casts it
        /// back to that type, so assigning another ICommand type here would make that cast throw.
        /// </summary>
        public ICommand ExportLocationToKmlCommand { get; protected set; }

        #endregion

        /// <summary>
        /// Wraps ExportLocations so the context menu entry can invoke it without a parameter.
        /// </summary>
        private ICommand _exportLocationsCommand;

        #region Properties

        public bool ShowExportLocationsButton
        {
            get
            {
                return _showExportLocationsButton;
            }
            set
            {
                _showExportLocationsButton = value;
                OnPropertyChanged("ShowExportLocationsButton");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The cast needs ExportLocationToKmlCommand to be set by the time base.Initialize returns;
        /// if it is null, setting Project throws a NullReferenceException.
        /// </summary>
        public override void Initialize(object param)
        {
                base.Initialize(param);
            ((ExportLocationsToKmlCommand)ExportLocationToKmlCommand).Project = Project;
        }

        protected override void InitializeMenuButtons()
        {
            // When ModelType is null, the button flag keeps whatever value it had before.
            if (ModelType != null)
            {
                // IsAssignableFrom is true for Location itself and for any subclass of it.
                ShowExportLocationsButton = typeof(Data.Models.LocationModels.Location).IsAssignableFrom(ModelType);
            }

            base.InitializeMenuButtons();
        }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            ExportLocationToKmlCommand = new ExportLocationsToKmlCommand();
            _exportLocationsCommand = new ActionCommand(ExportLocations);
        }

        protected override void GridContextMenuIsOpening(MenuEventArgs args)
        {
            base.GridContextMenuIsOpening(args);
            // The entry needs both a row under the cursor and a location model type.
            if (args.CurrentItem != null && ShowExportLocationsButton)
            {
                args.MenuItems.Add(new ContextMenuItemVM(Common.Resources.ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),_exportLocationsCommand, null));
            }
        }

        private void ExportLocations()
        {
            // Debug.Assert only fires in debug builds; in release builds the export is just
            // skipped.
            if (ExportLocationToKmlCommand == null)
            {
                Debug.Assert(false);
                return;
            }

            // A multi-selection takes priority over SelectedItem. A lone item is wrapped in a
            // one-element array, so the command gets a sequence in both cases. With neither,
            // nothing runs.
            if (SelectedItems != null && SelectedItems.Count() > 0)
                ExportLocationToKmlCommand.Execute(SelectedItems);
            else if (SelectedItem != null)
                ExportLocationToKmlCommand.Execute(new[] { SelectedItem });
        }

        #endregion

    }
}
