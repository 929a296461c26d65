/*
 * Keeps a bindable list of menu command items for recently opened files and rebuilds it whenever
 * the recent files service reports an update. Each rebuild runs on the thread that created the
 * instance; calls from other threads are queued through the dispatcher captured at construction. A
 * rebuild makes a fresh collection with one command per recent file and, when there is at least
 * one file, appends a separator and a clear command. The new collection is then swapped in and
 * announced as a property change plus a Reset, so bound controls enumerate it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Common.Resources;
using Logic.Services.RecentFiles;
using Presentation.Commands.Triggers;
using Presentation.Commands.Triggers.Base;
using Separator=System.Windows.Controls.Separator;

namespace Presentation.Commands
{
    public class RecentFileCommandItemsSouce : IEnumerable<object>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Compared against the calling thread to detect updates raised off the owning thread.
        /// </summary>
        private readonly int _threadId;

        private ObservableCollection<object> _recentFiles;

        private ICommand _clearRecentCommand;

        public RecentFileCommandItemsSouce()
        {
            RecentFilesService.RecentFilesListUpdated += (o, e) => UpdateRecentFilesToolStrip ();
            
            _dispatcher = Dispatcher.CurrentDispatcher;
            _threadId = _dispatcher.Thread.ManagedThreadId;
            UpdateRecentFilesToolStrip();
        }

        private void UpdateRecentFilesToolStrip ()
        {
            // A call from another thread queues this same method asynchronously on the owner
            // thread and returns, so the rebuild itself only runs there.
            if (_threadId != Thread.CurrentThread.ManagedThreadId)
            {
                _dispatcher.BeginInvoke (new Action (UpdateRecentFilesToolStrip));
                return;
            }
            
            ObservableCollection<object> commands = new ObservableCollection<object>();
            foreach (RecentFileConfiglet rFile in RecentFilesService.GetRecentFiles ())
            {
                var name = rFile.Name;
                var path = rFile.Path;
                var loaderGuid = rFile.LoaderGuid;
                var commandTrigger = new OpenRecentFileCommandTrigger(path, loaderGuid);
                // For name "Report" and path "docs/report.xml" the header reads "Report -
                // docs/report.xml".
                var triggerCommand = new TriggerCommand(commandTrigger) {Header = string.Format("{0} - {1}", name, path)};
                commands.Add(triggerCommand);
            }

            if (commands.Count > 0)
            {
                commands.Add(new Separator());
                // Created once and reused, so every rebuild shows the same clear command instance.
                if (_clearRecentCommand == null)
                {
                    BaseCommandTrigger trigger = new BaseCommandTrigger(o => RecentFilesService.ClearRecentFiles(), null);
                    _clearRecentCommand = new TriggerCommand(trigger) {Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripClearRecentFiles")};
                }
                commands.Add(_clearRecentCommand);
            }
            
            RecentFiles = commands;
        }

        private ObservableCollection<object> RecentFiles
        {
            get { return _recentFiles; }
            set
            {
                // Each rebuild passes a new collection, so this only skips re-assigning the
                // identical instance.
                if (ReferenceEquals(_recentFiles, value))
                    return;
                _recentFiles = value;
                RaisePropertyChanged("RecentFiles");
                // The whole list was replaced rather than edited, so Reset asks listeners to
                // re-read everything.
                if (CollectionChanged != null)
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaisePropertyChanged (string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public IEnumerator<object> GetEnumerator ()
        {
            if (RecentFiles != null)
                return RecentFiles.GetEnumerator();
            // An empty enumerator is returned when no collection has been assigned.
            return new List<object>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
