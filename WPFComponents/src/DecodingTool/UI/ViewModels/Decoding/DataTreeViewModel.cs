/*
 * Builds the database, table and column tree for the decoding screen and turns clicks in it into
 * selection events. The constructor fills the tree from the given data source. It then listens for
 * newly loaded databases, which rebuild the tree, and for column selections, which update which
 * tree item is highlighted. DataSourceSelectedCommand uses a visitor to dispatch on the kind of
 * item clicked and publishes the matching selection event. A column click publishes the same event
 * type that ColumnSelectedEvent listens to, so the clicked column is also marked in the tree.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Events;
using WPFComponents.DecodingTool.UI.Extensions;
using WPFComponents.DecodingTool.UI.ViewModels.Common;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;
using CuttingEdge.Conditions;
using System.IO;


namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
    public class DataTreeViewModel : CommandsViewModel
    {
        private readonly IDatabaseDataSource _model;

        // Tree item view models
        private readonly ObservableCollection<DatabaseItemViewModel> _databases;

        /// <summary>
        /// Condition.Requires throws when model is null, so a tree always starts from a real data
        /// source. The tree is built before the subscriptions, so any later event replaces it
        /// rather than racing the first build.
        /// </summary>
        public DataTreeViewModel(IDatabaseDataSource model)
        {
            // Verify precondition
            Condition.Requires(model, "model").IsNotNull();

            // Initialize members
            _model = model;
            _databases = new ObservableCollection<DatabaseItemViewModel>();

            // Add databases
            InitializeTree(model);

            // Subscribe to events
            PubSub.GetEvent<LoadedEvent<IDatabaseDataSource>>().Subscribe(DatabaseLoadedEvent,Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
            // Unlike the load subscription above, this one passes no thread option, so
            // ColumnSelectedEvent runs on Prism's default publisher thread.
            PubSub.GetEvent<SelectedEvent<IColumnDataSource>>().Subscribe(ColumnSelectedEvent);
        }

        public ObservableCollection<DatabaseItemViewModel> Databases { get { return _databases; } }

        public ICommand DataSourceSelectedCommand
        {
            get
            {
                // Execution receives the clicked tree item. The can-execute predicate disables the
                // command when no item is passed, so the visitor never sees null.
                return RegisterCommand(() => DataSourceSelectedCommand,
                                       (IItemViewModel item) => 
                                        {
                                            // Each With* callback handles one kind of item, so one
                                            // command serves databases, tables and columns without
                                            // type checks here.
                                            var visitor = new SelectorItemViewModelVisitor
                                                              {
                                                                  WithDatabase = database =>
                                                                                     PubSub.GetEvent<SelectedEvent<IDatabaseDataSource>>()
                                                                                           .Publish(
                                                                                               new SelectedEvent
                                                                                                   <IDatabaseDataSource>.
                                                                                                   Payload(database.Model)), 
                                                                  WithTable = table =>
                                                                                  PubSub.GetEvent<SelectedEvent<ITableDataSource>>()
                                                                                        .Publish(
                                                                                            new SelectedEvent
                                                                                                <ITableDataSource>.Payload
                                                                                                (table.Model)), 
                                                                  WithColumn = column =>
                                                                                   {
                                                                                       // A column click first publishes the column's owning
                                                                                       // table and then the column, so subscribers receive
                                                                                       // the table change before the column change.
                                                                                       PubSub.GetEvent
                                                                                           <SelectedEvent<ITableDataSource>>
                                                                                           ().Publish(
                                                                                               new SelectedEvent
                                                                                                   <ITableDataSource>.
                                                                                                   Payload(
                                                                                                   column.Model.Table));
                                                                                       PubSub.GetEvent
                                                                                           <SelectedEvent<IColumnDataSource>
                                                                                           >().Publish(
                                                                                               new SelectedEvent
                                                                                                   <IColumnDataSource>.
                                                                                                   Payload(column.Model));
                                                                                   }, 
                                                              };
                                            item.Accept(visitor, false);
                                        }, 
                                        item => item != null);
            }
        }

        /// <summary>
        /// Runs on the UI thread for every database load and rebuilds this tree from the loaded
        /// source, not from _model.
        /// </summary>
        private void DatabaseLoadedEvent(LoadedEvent<IDatabaseDataSource>.Payload payload)
        {
            InitializeTree(payload.Item);
        }

        /// <summary>
        /// Walks every item of every database and syncs IsSelected with the chosen column. Database
        /// and table items are cleared, and the column whose Model equals payload.Item is set. For
        /// example, selecting column B of table T leaves the database and T deselected and B
        /// selected.
        /// </summary>
        private void ColumnSelectedEvent(SelectedEvent<IColumnDataSource>.Payload payload)
        {
            var visitor = new SelectorItemViewModelVisitor
                              {
                                  WithAny = x =>
                                                {
                                                    var column = x as ColumnItemViewModel;

                                                    if (column == null)
                                                    {
                                                        x.IsSelected = false;
                                                        return;
                                                    }

                                                    // Static Equals is null-safe and uses the models'
                                                    // own Equals override if they have one.
                                                    if (Equals(column.Model, payload.Item))
                                                    {
                                                        x.IsSelected = true;
                                                    }
                                                }
                              };

            Databases.ForEach(x => x.Accept(visitor, true));
        }

        /// <summary>
        /// Replaces the whole tree with a single database node. Its children are the database's
        /// tables, and their children are each table's columns.
        /// </summary>
        private void InitializeTree(IDatabaseDataSource databaseData)
        {
            // The tree is cleared before the null check, so a load with no database empties the
            // view instead of keeping the old tree.
            _databases.Clear();

            if (databaseData == null) return;

            try
            {
                _databases.Add(new DatabaseItemViewModel
                    {
                        Model = databaseData,              
                        DisplayName = Path.GetFileName(databaseData.FilePath),
                        Children = databaseData.TableSource.Select(table => new TableItemViewModel
                           {
                               Model = table,
                               DisplayName = table.Name,
                               Children = table.Columns.Select(column => new ColumnItemViewModel(column) { DisplayName = column.Name }).ToObservableCollection()
                           }).ToObservableCollection()
                    });
            }
            catch (Exception)
            {
            }

            // The collection is created once in the constructor and never reassigned, so this
            // postcondition holds on every path that reaches it.
            Condition.Ensures(_databases).IsNotNull("Databases must be instanciated with valid collection");
        }
    }
}
