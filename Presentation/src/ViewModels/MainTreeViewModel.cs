/*
 * View model for the main tree: Nodes holds one root per open project. Project created and closed
 * events add or remove a root. Both handlers marshal to the dispatcher captured at construction
 * before touching Nodes, so the collection is changed only on that thread. Expand-all and
 * collapse-all act on the first root only and are enabled while any root exists. After each
 * change, both commands re-raise CanExecuteChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Infrastructure.Events.Project;
using Logic.Services.JumpList;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Presentation.ViewModels.NewTree;
using Presentation.ViewModels.Tree;
using Services.Application;
using Services.Logger;
using WPFComponents.ViewModels;
namespace Presentation.ViewModels
{
    public class MainTreeViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared by all instances and resolved once in the static constructor.
        /// </summary>
        private static readonly IEventAggregator _eventAggregator;
        private readonly Dispatcher _dispatcher;
        private ObservableCollection<BaseNode> _nodes;
        private readonly DelegateCommand _expandAllCommand;
        private readonly DelegateCommand _collapseAllCommand;

        static MainTreeViewModel()
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            // A missing aggregator makes the type initializer throw, so every later use of the
            // class fails with TypeInitializationException.
            if (_eventAggregator == null)
                throw new Exception("IEventAggregator is missing");
        }

        public MainTreeViewModel()
        {
            // Captures the dispatcher of the constructing thread; AddRootNode and RemoveRootNode
            // compare against its thread to decide whether to marshal.
            _dispatcher = Dispatcher.CurrentDispatcher;
            // In design mode no project events are subscribed, so Nodes stays empty.
            if (!ServiceManager.Get<ApplicationService>().IsDesignMode)
            {
                _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(NewProjectCreated);
                _eventAggregator.GetEvent<ProjectClosedEvent>().Subscribe(ProjectClosed);
            }

            Nodes = new ObservableCollection<BaseNode>();
            _expandAllCommand = new DelegateCommand(
                ExpandAllCommandExecute, ExpandAllCommandCanExecute);
            _collapseAllCommand = new DelegateCommand(
                CollapseAllCommandExecute, CollapseAllCommandCanExecute);
            
        }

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
        
        public ICommand ExpandAllCommand
        {
            get { return _expandAllCommand; }
        }

        public ICommand CollapseAllCommand
        {
            get { return _collapseAllCommand; }
        }

        private bool ExpandAllCommandCanExecute()
        {
            // Both commands are enabled only while at least one root exists.
            return Nodes.Count > 0;
        }

        private void ExpandAllCommandExecute()
        {
            if (Nodes.Count > 0)
            {
                // Only the first root is expanded, even when several projects are open.
                Nodes[0].ExpandAll();
            }
        }

        private bool CollapseAllCommandCanExecute()
        {
            return Nodes.Count > 0;
        }

        private void CollapseAllCommandExecute()
        {
            if (Nodes.Count > 0)
            {
                // Collapse runs on a thread-pool task, not the dispatcher thread. AsyncCollapseAll
                // logs its exceptions so they do not vanish inside the task.
                Task.Factory.StartNew(AsyncCollapseAll);
            }
        }

        private void AsyncCollapseAll()
        {
            try
            {
                Nodes[0].CollapseAll();
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
            }
        }

        private void NewProjectCreated(ProjectEventArgs e)
        {
            AddRootNode(e);
        }

        private void ProjectClosed(ProjectEventArgs e)
        {
            RemoveRootNode(e);
        }

        private void RemoveRootNode(ProjectEventArgs e)
        {
            // Off the dispatcher thread, the method posts itself asynchronously; on re-entry the
            // thread check passes and the removal runs.
            if (_dispatcher.Thread == Thread.CurrentThread)
            {
                lock (Nodes)
                {
                    int j = -1;
                    // Removes only the first root whose ProjectId matches. With no match, Nodes is
                    // unchanged, but the commands are still refreshed.
                    for (int i = 0; i < Nodes.Count; i++ )
                    {
                        if (Nodes[i].ProjectId == e.ProjectState.Guid)
                        {
                            j = i;
                            break;
                        }
                    }
                    if (j != -1)
                    {
                        Nodes.RemoveAt(j);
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

        private void AddRootNode(ProjectEventArgs e)
        {
            if (_dispatcher.Thread == Thread.CurrentThread)
            {
                lock (Nodes)
                {
                    // There is no duplicate check: each created event adds another root.
                    Nodes.Add(new OProjectNode(e.ProjectState));
                    _expandAllCommand.RaiseCanExecuteChanged();
                    _collapseAllCommand.RaiseCanExecuteChanged();
                }
            }
            else
            {
                _dispatcher.BeginInvoke(new Action<ProjectEventArgs>(AddRootNode), e);
            }
        }
        
    }
}
