/*
 * Keeps the project tree's root nodes in step with project-created and project-closed events, and
 * runs expand-all and collapse-all over a selected project's tree on background tasks. The event
 * handlers move onto the UI dispatcher captured at construction. There they add or remove a root
 * node and refresh both commands' can-execute state. Each command increments a shared request
 * counter and starts a task. That task waits on an auto-reset event until the previous operation
 * releases it, clears the counter and walks the tree. A walk in progress stops early when it sees
 * the counter above zero, and TaskFinished sets the event again so the next walk can start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Events;
using Services.Application;
using Services.Logger;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ProjectNode = WPFComponents.ViewModels.Tree.ProjectNode;
using System.Linq;

namespace WPFComponents.ViewModels
{
    public class MainTreeViewModel : BaseViewModel
    {
        #region Constants
        /// <summary>
        /// Milliseconds passed to Thread.Sleep after each child is visited below the first level of
        /// a walk.
        /// </summary>
        private const int SlowTimeout = 5;
        #endregion

        #region Private members
        private readonly IEventAggregator _eventAggregator;
        private readonly ProjectTreeService _projectTreeService;
        private readonly Dispatcher _dispatcher; // The UI Dispatcher
        private ObservableCollection<BaseNode> _nodes;
        private readonly DelegateCommand _expandAllCommand;
        private readonly DelegateCommand _collapseAllCommand;
        /// <summary>
        /// Starts signalled so the first walk proceeds at once. A walk takes the signal in
        /// TaskStartTreeOperation and TaskFinished gives it back, so a new walk waits until the
        /// previous one's continuation has run.
        /// </summary>
        private AutoResetEvent _isTaskDone = new AutoResetEvent(true);
        /// <summary>
        /// Count of commands issued since the current walk began. Any value above zero tells a
        /// running walk to stop, and a waiting walk resets it to zero when it takes over.
        /// </summary>
        private int _asyncRequests = 0;
        private int _isAsyncOperationStarted = 0; // 0 mean false, 1 is true
        /// <summary>
        /// Direction of the next walk, stored as an int so Interlocked.Exchange can set it.
        /// TaskStartTreeOperation reads it only after getting the event, so it holds whichever
        /// command set it last.
        /// </summary>
        private int _isAsyncTreeOperationIsExpand = 0; // 0 mean false, 1 is true
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor - Invoked from XAML;
        /// </summary>
        public MainTreeViewModel()
        {
            // Both services are required, and the constructor throws if either lookup returns
            // null.
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            _projectTreeService = ServiceManager.Get<ProjectTreeService>();
            if (_projectTreeService == null)
            {
                throw new Exception("_projectTreeService is missing");
            }

            // Captures the dispatcher of the constructing thread, which is the UI thread when the
            // view model is built from XAML. The add and remove handlers use it to get back onto
            // that thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            // In design mode no event subscriptions are made, so the tree stays empty.
            if (!ServiceManager.Get<ApplicationService>().IsDesignMode)
            {
                // Subscribe to events;
                _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(NewProjectCreated);
                _eventAggregator.GetEvent<ProjectClosedEvent>().Subscribe(ProjectClosed);
            }

            // Create tree nodes;
            Nodes = new ObservableCollection<BaseNode>();

            // Init commands
            _expandAllCommand = new DelegateCommand(ExpandAllCommandExecute, ExpandAllCommandCanExecute);
            _collapseAllCommand = new DelegateCommand(CollapseAllCommandExecute, CollapseAllCommandCanExecute);
        }
        #endregion

        #region Public Properties
        private bool IsAsyncOperationStarted
        {
            get { return _isAsyncOperationStarted == 1; }
            set { Interlocked.Exchange(ref _isAsyncOperationStarted, (value ? 1 : 0)); }
        }
        private bool IsAsyncTreeOperationIsExpand
        {
            get { return _isAsyncTreeOperationIsExpand == 1; }
            set { Interlocked.Exchange(ref _isAsyncTreeOperationIsExpand, (value ? 1 : 0)); }
        }
        /// <summary>
        /// PropertyChanged is raised only when a different collection instance is assigned, not
        /// when items are added or removed.
        /// </summary>
        public ObservableCollection<BaseNode> Nodes
        {
            get { return _nodes; }
            private set
            {
                if (_nodes != value)
                {
                    _nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }
        public System.Windows.Input.ICommand ExpandAllCommand { get { return _expandAllCommand; } }
        public System.Windows.Input.ICommand CollapseAllCommand { get { return _collapseAllCommand; } }

        /// <summary>
        /// Waits 1 ms on the event. If the event is free, the successful wait resets it, so it is
        /// set again at once.
        /// </summary>
        public bool IsTaskWorking { get { if (_isTaskDone.WaitOne(1)) { _isTaskDone.Set(); return false; } return true; } }
        #endregion

        #region Private methods
        /// <summary>
        /// Both commands are enabled only while at least one project root is present; adding or
        /// removing a root re-queries this through RaiseCanExecuteChanged.
        /// </summary>
        private bool ExpandAllCommandCanExecute()
        {
            return Nodes.Count > 0;
        }
        private bool CollapseAllCommandCanExecute()
        {
            return Nodes.Count > 0;
        }
        private void ExpandAllCommandExecute()
        {
            // Picks the root whose ProjectId matches the currently selected node; First throws
            // InvalidOperationException if none matches.
            var root = Nodes.First(n => n.ProjectId == _projectTreeService.SelectedNode.ProjectId);

            IsAsyncTreeOperationIsExpand = true;
            // Tells any walk already running to stop, so the latest command takes effect once it
            // gets the event.
            Interlocked.Increment(ref _asyncRequests);
            // The continuation runs whether the task succeeds or faults, so TaskFinished releases
            // the event in both cases.
            Task.Factory.StartNew(() =>
            {
                TaskStartTreeOperation(root);
            }).ContinueWith(TaskFinished);
        }
        private void CollapseAllCommandExecute()
        {
            var root = Nodes.First(n => n.ProjectId == _projectTreeService.SelectedNode.ProjectId);

            IsAsyncTreeOperationIsExpand = false;
            Interlocked.Increment(ref _asyncRequests);
            Task.Factory.StartNew(() =>
            {
                TaskStartTreeOperation(root);
            }).ContinueWith(TaskFinished);
        }
        /// <summary>
        /// Runs on a pool thread. It blocks until the previous walk has finished, then clears the
        /// stop counter so the request that started this walk does not stop it.
        /// </summary>
        private void TaskStartTreeOperation(ITreeNode root)
        {
            _isTaskDone.WaitOne();

            Interlocked.Exchange(ref _asyncRequests, 0);
            if (IsAsyncTreeOperationIsExpand)
            {
                SlowExpandAll(root, true);
            }
            else
            {
                SlowCollapseAll(root, true);
            }
        }
        /// <summary>
        /// Marks the node expanded, then visits its children. At the root each child subtree gets
        /// its own task and the root waits for all of them; below that, children are walked in
        /// order with a sleep after each. For example, a root with 3 children that each have 4 leaf
        /// children starts 3 tasks, and each task sleeps 4 × 5 = 20 ms.
        /// </summary>
        private void SlowExpandAll(ITreeNode root, bool isRoot = false)
        {
            root.IsExpanded = true;
            var tasks = isRoot ? new List<Task>() : null;
            for (int i = 0; i < root.Nodes.Count; i++)
            {
                // New request, stop
                if (_asyncRequests > 0)
                {
                    return;
                }

                if (isRoot)
                {
                    // Copies the loop variable so each task's lambda captures its own index.
                    int index = i;
                    tasks.Add(Task.Factory.StartNew(() =>
                        SlowExpandAll(root.Nodes[index])));
                }
                else
                {
                    SlowExpandAll(root.Nodes[i]);
                    Thread.Sleep(SlowTimeout);
                }
            }
            if (isRoot)
            {
                WaitForAllTasks(tasks.ToArray());
            }
        }
        /// <summary>
        /// Blocks until every task has completed. The ContinueWhenAll continuation marks each
        /// faulted task's exceptions as handled, so faults in child walks are observed and
        /// swallowed instead of surfacing from this wait.
        /// </summary>
        private void WaitForAllTasks(Task[] tasks)
        {
            // Wait for all tasks to finish
            var whenAllTask = Task.Factory.ContinueWhenAll(tasks.ToArray(), allTasks =>
            {
                foreach (var task in allTasks)
                {
                    if (task.Status == TaskStatus.Faulted)
                    {
                        task.Exception.Handle(e => true);
                    }
                }
            });
            whenAllTask.Wait();
        }
        /// <summary>
        /// Works like SlowExpandAll in the same order but sets IsExpanded to false: parallel at the
        /// root, sequential with a sleep below it.
        /// </summary>
        private void SlowCollapseAll(ITreeNode root, bool isRoot = false)
        {
            root.IsExpanded = false;
            var tasks = isRoot ? new List<Task>() : null;
            for (int i = 0; i < root.Nodes.Count; i++)
            {
                // New request, stop
                if (_asyncRequests > 0)
                {
                    return;
                }

                if (isRoot)
                {
                    int index = i;
                    tasks.Add(Task.Factory.StartNew(() => SlowCollapseAll(root.Nodes[index])));
                }
                else
                {
                    SlowCollapseAll(root.Nodes[i]);
                    Thread.Sleep(SlowTimeout);
                }
            }
            if (isRoot)
            {
                WaitForAllTasks(tasks.ToArray());
            }
        }

        /// <summary>
        /// Continuation of each command task. It sets the event first, so the next waiting walk can
        /// start even if this one faulted, and then logs any exception.
        /// </summary>
        private void TaskFinished(Task t)
        {
            // Allow next operations
            _isTaskDone.Set();
            if (t.Exception != null)
            {
                ServiceLog.Debug("task finished with error: {0}", t.Exception);
            }
        }

        #endregion
        #region Event Handlers (Subscription Methods)
        private void NewProjectCreated(ProjectEventArgs e)
        {
            AddRootNode(e);
        }
        private void ProjectClosed(ProjectEventArgs e)
        {
            RemoveRootNode(e);
        }
        #endregion

        #region Internal support functions
        private void RemoveRootNode(ProjectEventArgs e)
        {
            // Does its work only on the UI thread; a call from another thread is queued there with
            // BeginInvoke and returns without waiting.
            if (_dispatcher.Thread == Thread.CurrentThread)
            {
                lock (Nodes)
                {
                    // Find project to remove
                    int indexOfNodeToRemove = -1;
                    // Finds the first root whose ProjectId equals the closed project's Guid. If
                    // none matches, nothing is removed, but both commands are still refreshed.
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        if (Nodes[i].ProjectId == e.ProjectState.Guid)
                        {
                            indexOfNodeToRemove = i;
                            break;
                        }
                    }
                    if (indexOfNodeToRemove != -1)
                    {
                        // The node is kept before removal so it can be disposed after it leaves
                        // the collection.
                        var nodeToRemove = Nodes[indexOfNodeToRemove];

                        // Remove from tree in the UI Thread.
                        Nodes.RemoveAt(indexOfNodeToRemove);

                        // Dispose the nodes in separate thread
                        AsyncDisposeNode(nodeToRemove);
                    }

                    _expandAllCommand.RaiseCanExecuteChanged();
                    _collapseAllCommand.RaiseCanExecuteChanged();
                }
            }
            else
            {
                _dispatcher.BeginInvoke(new Action<ProjectEventArgs>(RemoveRootNode), e);
            }
        }
        /// <summary>
        /// Disposes the node on its own task, off the UI thread. The continuation runs only when
        /// disposal faults, and it logs the exception.
        /// </summary>
        private static void AsyncDisposeNode(ITreeNode node)
        {
            var task = new Task(TaskDisposeNodes, node);
            task.ContinueWith(TaskDisposeNodesFinished, TaskContinuationOptions.OnlyOnFaulted);
            task.Start();
        }
        private static void TaskDisposeNodes(object args)
        {
            var node = (ITreeNode)args;
            node.Dispose();
        }
        private static void TaskDisposeNodesFinished(Task task)
        {
            if (task.Exception != null)
            {
                ServiceLog.Debug("Dispose node failed: {0}", task.Exception);
            }
        }
        private void AddRootNode(ProjectEventArgs e)
        {
            // Unlike removal, a call from another thread uses Invoke, so the publisher waits until
            // the node has been inserted.
            if (_dispatcher.Thread == Thread.CurrentThread)
            {
                lock (Nodes)
                {
                    var root = new ProjectNode(e.ProjectState);
                    // Inserted at index 0 so the newest project is listed first, then selected.
                    Nodes.Insert(0, root);
                    root.IsSelected = true;

                    _expandAllCommand.RaiseCanExecuteChanged();
                    _collapseAllCommand.RaiseCanExecuteChanged();
                }
            }
            else
            {
                _dispatcher.Invoke(new Action<ProjectEventArgs>(AddRootNode), e);
            }
        }
        #endregion
    }
}
