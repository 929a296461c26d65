/*
 * Backs an interactive Python shell panel by keeping an interpreter scope in which ds points at
 * the selected project's data store and Sqlib exposes a SqlLiteLib helper. Switching projects or
 * restarting the shell rebinds those variables, clears the last-result value, and then raises
 * events for the view. Project created and closing notifications from ProjectService are posted to
 * the Dispatcher before they touch Projects. SqlLiteLib copies a node's data into an
 * isolated-storage file and opens SQLite objects on it. It keeps each connection, command and
 * reader it hands out so that Dispose can release them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Common.Resources;
using Data;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Plugins;
using Services.IsolatedStorage;
using Services.Python;
using Data.Files;
using System.Data;
using System.IO;
using Devart.Data.SQLite;

namespace WPFComponents.Utils.MVVM
{
    public class PythonShellViewModel : INotifyPropertyChanged, IPythonShellViewModel, IDisposable
    {
        /// <summary>
        /// Raised only when the closing project is the selected one; the argument is true when no
        /// projects remain.
        /// </summary>
        public event Action<bool> OnProjectClosed;
        public event Action<ScriptWrapper> OnScriptUpdated;
        public event Action<ProjectState> OnProjectChanged;

        public string Title { get; private set; }
        public ObservableCollection<ProjectState> Projects { get; private set; }

        private ProjectState _selectedProject;
        public ProjectState SelectedProject
        {
            get { return _selectedProject; }
            // Pushes the new data store into the scope before OnProjectChanged fires, so handlers
            // already see the updated ds; needs a live _scriptWrapper.
            set
            {
                _selectedProject = value;
                OnPropertyChanged("SelectedProject");
                UpdateScopeWithSelectedProject();
                if (OnProjectChanged != null) OnProjectChanged(_selectedProject);
            }
        }

        private ScriptWrapper _scriptWrapper;
        public ScriptWrapper ScriptWrapper
        {
            get { return _scriptWrapper; }
            set
            {
                _scriptWrapper = value;
                // Set again on each new wrapper, because RestartShell replaces the whole scope.
                _scriptWrapper.Scope.SetVariable("executionSource", ScriptExecutionSource.Shell);
                UpdateScopeWithSelectedProject();
                if (OnScriptUpdated != null) OnScriptUpdated(_scriptWrapper);
            }
        }

        SqlLiteLib _sqlLib = new SqlLiteLib();

        /// <summary>
        /// Binds ds, or None when no project is selected, and Sqlib, then clears the last result;
        /// both property setters call it, so it runs on every switch and every restart.
        /// </summary>
        private void UpdateScopeWithSelectedProject()
        {
            if (SelectedProject == null)
            {
                _scriptWrapper.Scope.SetVariable("ds", (object)null);
            }
            else
            {
                _scriptWrapper.Scope.SetVariable("ds", SelectedProject.DataStore);
            }
            // The same SqlLiteLib instance is rebound after each restart, so objects opened
            // through it outlive the scope until this view model is disposed.
            _scriptWrapper.Scope.SetVariable("Sqlib", _sqlLib);
            ResetCache();
        }

        /// <summary>
        /// The interactive interpreter stores the last expression result in builtins._. Clearing
        /// it stops a result from the previous project or scope from surviving a switch.
        /// </summary>
        private void ResetCache()
        {
            var reset = "import builtins \nbuiltins._ = None";
            _scriptWrapper.Engine.Execute(reset, _scriptWrapper.Scope);
        }

        public PythonShellViewModel()
        {
            Title = ResourceService.GetString("GlobalPythonShell");
            // Must run before SelectedProject is assigned, because that setter writes into
            // _scriptWrapper.Scope.
            RestartShell();
            Projects = new ObservableCollection<ProjectState>(ProjectService.Projects);
            SelectedProject = ProjectService.ActiveProject;
            // Dispatcher is still unset here; the caller must assign it before either event fires,
            // since both handlers post through it.
            ProjectService.ProjectCreated += OnProjectCreated;
            ProjectService.ProjectClosing += OnProjectClosing;
        }

        private void OnProjectCreated(object sender, ProjectEventArgs args)
        {
            // Posted to the dispatcher because an ObservableCollection bound to a WPF view must be
            // changed on the view's thread.
            Action action = () => Projects.Add(args.ProjectState);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);

        }
        private void OnProjectClosing(object sender, ProjectEventArgs args)
        {
            Action action = () =>
            {
                Projects.Remove(args.ProjectState);
                // SelectedProject is left pointing at the closed project; reacting to the closure
                // is left to OnProjectClosed subscribers.
                if (SelectedProject != args.ProjectState) return;
                if (OnProjectClosed != null) OnProjectClosed(Projects.Count == 0);
            };
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        public ICommand RestartShellCommand
        {
            // Each read builds a new command, and each one runs RestartShell.
            get { return new ActionCommand(RestartShell); }
        }

        public Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Disposes the old wrapper first; the ScriptWrapper setter then sets executionSource, ds
        /// and Sqlib on the fresh scope and raises OnScriptUpdated.
        /// </summary>
        public void RestartShell()
        {
            if (_scriptWrapper != null) _scriptWrapper.Dispose();
            ScriptWrapper = PythonService.CreateScopeInteractive();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion INotifyPropertyChanged Members


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // Releases the connections, commands and readers opened through Sqlib.
            if (disposing)
            {
                if (_sqlLib != null) _sqlLib.Dispose();
            }
        }
    }

    public class SqlLiteLib : IDisposable
    {
        /// <summary>
        /// These lists record every object handed to scripts so that Dispose can release it; they
        /// become null after disposal.
        /// </summary>
        List<SQLiteConnection> _openConnections = new List<SQLiteConnection>();
        List<SQLiteCommand> _commands = new List<SQLiteCommand>();
        List<SQLiteDataReader> _readers = new List<SQLiteDataReader>();
        /// <summary>
        /// Each call copies the node's data into a file under a new GUID-named isolated folder, so
        /// scripts work on their own copy; the connection is created here but not opened.
        /// </summary>
        public SQLiteConnection ConnectTo(Node node)
        {
            if (node == null) return null;
            var filePath = Path.Combine(Path.GetTempPath(), node.Name);
            var storagePath = IsolatedStorageService.CreateIsolatedPath(Guid.NewGuid().ToString("N"));
            storagePath = IsolatedStorageService.CreateIsolatedFilePath(storagePath, filePath);
            using (var fileStream = new FileStream(storagePath.Path, FileMode.OpenOrCreate))
            {
                // Rewinds the source so the whole stream is copied even if it was read before.
                node.Data.seek(0L);
                node.Data.CopyTo(fileStream);
                fileStream.Flush();
            }
            var connection = new SQLiteConnection(string.Format("Data Source={0}", storagePath.Path));
            _openConnections.Add(connection);
            return connection;
        }

        public SQLiteCommand CreateCommand(SQLiteConnection connection, string commandText)
        {
            // A null input gives null, so a null result from ConnectTo passes through
            // CreateCommand and RunCommand without an exception.
            if (connection == null) return null;
            var cmd = connection.CreateCommand();
            cmd.CommandText = commandText;
            _commands.Add(cmd);
            return cmd;
        }

        public SQLiteDataReader RunCommand(SQLiteCommand command)
        {
            if (command == null) return null;
            var reader = command.ExecuteReader();
            // Kept until Dispose, so scripts need not close the reader themselves.
            _readers.Add(reader);
            return reader;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_readers != null)
                {
                    // Readers and commands go before their connections, which they need to close.
                    _readers.ForEach(c => c.Dispose());
                    // Nulling each list makes a second Dispose call do nothing.
                    _readers = null;
                }
                if (_commands != null)
                {
                    _commands.ForEach(c => c.Dispose());
                    _commands = null;
                }
                if (_openConnections != null)
                {
                    _openConnections.ForEach(c => c.Dispose());
                    _openConnections = null;
                }
            }
        }
    }
}
