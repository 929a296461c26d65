using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Devart.Data.SQLite;
using Microsoft.Practices.Prism.Events;
using SQliteTools;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.Logic.Decoding;
using WPFComponents.DecodingTool.Logic.Decoding.Models;
using WPFComponents.DecodingTool.UI.Commands;
using WPFComponents.DecodingTool.UI.Events;
using WPFComponents.DecodingTool.UI.ViewModels.Decoding;
using WPFComponents.DecodingTool.UI.ViewModels.Persistency;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.Tests
{
    public class DecodingToolTests : IDisposable
    {
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "decoding-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string _decodingPath = Path.Combine(Path.GetTempPath(), "decoding-" + Guid.NewGuid().ToString("N") + ".xaml");

        public DecodingToolTests()
        {
            // As the program's start registers them.
            ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            ServiceManager.Register<IDecodingFunctionCatalog>(() => new DecodingFunctionCatalog(new DecodingFunctionBuilder().BuildDecodingFunctionDescriptors()));
            using (var connection = new SQLiteConnection("Data Source=" + _dbPath))
            {
                connection.Open();
                connection.Execute("CREATE TABLE messages (id INTEGER, sent INTEGER, body BLOB)");
                connection.Execute("INSERT INTO messages VALUES (1, 1234567890, X'48656C6C6F')");
                connection.Execute("CREATE TABLE contacts (name TEXT)");
            }
        }

        public void Dispose()
        {
            File.Delete(_dbPath);
            File.Delete(_decodingPath);
        }

        /// <summary>
        /// DecodingViewModel asks WPF whether it runs in the designer, which Mono cannot load; its
        /// panes are made here as its handler of the loaded database makes them.
        /// </summary>
        private static IDatabaseDataSource Open(DecodingModel model, string path)
        {
            IDatabaseDataSource database = null;
            ServiceManager.Get<IEventAggregator>().GetEvent<LoadedEvent<IDatabaseDataSource>>().Subscribe(p => database = p.Item, ThreadOption.PublisherThread, true);
            model.LoadDatabase(path);
            return database;
        }

        [Fact]
        public void TheToolOpensOnADatabaseDecodesAColumnInThePreviewAndASavedDecodingLoadsBack()
        {
            var model = new DecodingModel();
            var db = Open(model, _dbPath);
            var tree = new DataTreeViewModel(db);
            var table = new DataTableViewModel(db);
            var catalog = new FunctionCatalogViewModel(db);

            var database = tree.Databases.Single();
            Assert.Equal(new[] { "messages", "contacts" }, database.Children.Select(t => t.DisplayName));
            Assert.Equal(new[] { "Unix time", "Text" }, catalog.Functions.Select(f => f.DisplayName));

            // The user picks the table, previews its "sent" column and applies the function offered.
            tree.DataSourceSelectedCommand.Execute(database.Children.First());
            var sent = table.Columns.Single(c => c.Model.Name == "sent");
            Assert.True(table.PreviewDecodingFunctionCommand.CanExecute(sent));
            table.PreviewDecodingFunctionCommand.Execute(sent);
            var preview = table.FunctionsPreviewViewModel.PreviewFunctions.Single();
            Assert.Equal("Unix time", preview.Name);
            Assert.Equal("2009-02-13 23:31:30", preview.PreviewValue);
            table.FunctionsPreviewViewModel.SelectedPreviewFunction = preview;
            table.ApplyDecodingFunctionCommand.Execute(true);
            Assert.Equal("2009-02-13 23:31:30", table.Rows.Single().Cells["sent"].Value);

            var body = table.Columns.Single(c => c.Model.Name == "body");
            Assert.True(table.PreviewDecodingFunctionCommand.CanExecute(body));
            table.PreviewDecodingFunctionCommand.Execute(body);
            Assert.Equal("Hello", table.FunctionsPreviewViewModel.PreviewFunctions.Single().PreviewValue);

            new SaveDecodingViewModel(model) { FilePath = _decodingPath }.Save().Wait();

            // Opened again, the database has no decoding until the saved one is loaded.
            var reopened = new DecodingModel();
            var again = Open(reopened, _dbPath);
            new LoadDecodingViewModel(reopened) { FilePath = _decodingPath }.Load().Wait();
            var column = again.TableSource.First().Columns.Single(c => c.Name == "sent");
            Assert.Equal("Unix time", column.DecodingFunctions.Single().Descriptor.DisplayName);
            Assert.Equal("1970-01-01 00:00:00", column.DecodingFunctions.Single().Evaluate("0"));
        }

        [Fact]
        public void AfterASavedDecodingLoadsAddToColumnAddsTheChosenFunctionOnce()
        {
            var model = new DecodingModel();
            var db = Open(model, _dbPath);
            new SaveDecodingViewModel(model) { FilePath = _decodingPath }.Save().Wait();
            // The catalog pane of the opened database, then the panes built anew when the decoding loads.
            new FunctionCatalogViewModel(db);
            new LoadDecodingViewModel(model) { FilePath = _decodingPath }.Load().Wait();
            // The panes hear the load on the UI thread: where this thread has a dispatcher, what
            // the load queued there runs first.
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
            var tree = new DataTreeViewModel(db);
            var catalog = new FunctionCatalogViewModel(db);

            var sent = tree.Databases.Single().Children.First().Children.Single(c => c.Model.Name == "sent");
            tree.DataSourceSelectedCommand.Execute(sent);
            catalog.SelectedFunction = catalog.Functions.First();
            Assert.True(DecodingCommands.AddFunctionCommand.CanExecute(null));
            DecodingCommands.AddFunctionCommand.Execute(null);
            Assert.Equal("Unix time", sent.Model.DecodingFunctions.Single().Descriptor.DisplayName);
        }

        [Fact]
        public void AColumnPreviewedInOneTableIsNotDecodedAfterTheUserPicksAnotherTable()
        {
            var model = new DecodingModel();
            var db = Open(model, _dbPath);
            var tree = new DataTreeViewModel(db);
            var table = new DataTableViewModel(db);

            var database = tree.Databases.Single();
            tree.DataSourceSelectedCommand.Execute(database.Children.First());
            var sent = table.Columns.Single(c => c.Model.Name == "sent");
            Assert.True(table.PreviewDecodingFunctionCommand.CanExecute(sent));
            table.PreviewDecodingFunctionCommand.Execute(sent);
            table.FunctionsPreviewViewModel.SelectedPreviewFunction = table.FunctionsPreviewViewModel.PreviewFunctions.Single();

            // The user picks the other table before applying.
            tree.DataSourceSelectedCommand.Execute(database.Children.Last());

            Assert.False(table.ApplyDecodingFunctionCommand.CanExecute(true));
            Assert.Empty(sent.Model.DecodingFunctions);
        }

        [Fact]
        public void AFunctionRemovedInTheEditorLeavesTheColumnAndStaysGone()
        {
            var model = new DecodingModel();
            var db = Open(model, _dbPath);
            var tree = new DataTreeViewModel(db);
            var catalog = new FunctionCatalogViewModel(db);
            var editor = new FunctionEditorViewModel(db);

            var sent = tree.Databases.Single().Children.First().Children.Single(c => c.Model.Name == "sent");
            tree.DataSourceSelectedCommand.Execute(sent);
            catalog.SelectedFunction = catalog.Functions.First();
            DecodingCommands.AddFunctionCommand.Execute(null);

            // The user removes the function shown between the column and the picker.
            editor.SelectedFunction = editor.Items[1];
            Assert.True(DecodingCommands.RemoveFunctionCommand.CanExecute(null));
            DecodingCommands.RemoveFunctionCommand.Execute(null);

            Assert.Empty(sent.Model.DecodingFunctions);
            Assert.Empty(editor.Items.OfType<DecodingFunctionEditorItemViewModel>());
        }
    }
}
