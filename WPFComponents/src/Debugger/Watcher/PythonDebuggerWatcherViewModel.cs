/*
 * Turns the items of a Python script scope into a tree of variable view models and filters that
 * tree by value type and by null values. Assigning a scope rebuilds the root list. Any change to
 * the root list or a child list rebuilds a flat list of every loaded variable and adds a type
 * entry for each new runtime type. It also attaches the variable filter to every child list's view
 * and refreshes all views, so bound controls see only items that pass.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using Microsoft.Scripting.Hosting;
using Utils.Collections;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Debugger.Watcher
{
    public class PythonDebuggerWatcherViewModel : BaseViewModel
    {
        /// <summary>
        /// Flat copy of the roots plus every loaded descendant, rebuilt by VariablesChanged; used
        /// to find child lists to filter and to decide which type entries are listed.
        /// </summary>
        private readonly List<PythonVariableViewModel> _allVariables = new List<PythonVariableViewModel>();

        private readonly ObservableCollectionEx<PythonVariableViewModel> _rootVariables
            = new ObservableCollectionEx<PythonVariableViewModel>();

        /// <summary>
        /// Type entries are only ever added, never removed; an entry whose type no variable holds
        /// any more is hidden by FilterVariableType instead.
        /// </summary>
        private readonly ObservableCollection<PythonVariableTypeViewModel> _variableTypes
            = new ObservableCollection<PythonVariableTypeViewModel>();
        private ScriptScope _scriptScope;
        private ActionCommand _filterByTypeCommand;
        private bool _showNullValues;

        /// <summary>
        /// Created on first use and runs RefreshFilters, which is how IsShown changes on type
        /// entries take effect, since those setters refresh nothing themselves.
        /// </summary>
        public System.Windows.Input.ICommand FilterByTypeCommand
        {
            get
            {
                return _filterByTypeCommand ?? (_filterByTypeCommand = new ActionCommand(RefreshFilters));
            }
        }

        /// <summary>
        /// The setter refreshes every view at once but raises no property change.
        /// </summary>
        public bool ShowNullValues
        {
            get
            {
                return _showNullValues;
            }

            set
            {
                _showNullValues = value;
                RefreshFilters();
            }
        }

        public ObservableCollectionEx<PythonVariableViewModel> RootVariables
        {
            get
            {
                return _rootVariables;
            }
        }

        public ObservableCollection<PythonVariableTypeViewModel> VariableTypes
        {
            get
            {
                return _variableTypes;
            }
        }

        public ScriptScope ScriptScope
        {
            get { return _scriptScope; }
            set
            {
                _scriptScope = value;
                RebuildRootVariables();
            }
        }

        public PythonDebuggerWatcherViewModel()
        {

            CollectionViewSource.GetDefaultView(_rootVariables).Filter = FilterVariable;
            CollectionViewSource.GetDefaultView(_variableTypes).Filter = FilterVariableType;

            _rootVariables.CollectionChanged += VariablesCollectionChanged;
        }

        private void RebuildRootVariables()
        {
            var items = ScriptScope.GetItems();
            _rootVariables.Clear();
            // Every assignment creates fresh view models, so the expansion state and loaded
            // members of the previous roots are dropped.
            _rootVariables.ReplaceRange(
                items.Select(v => new PythonVariableViewModel(_scriptScope) { Name = v.Key, RealValue = v.Value }));
        }

        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (IPythonVariableViewModel oldItem in e.OldItems)
                        {
                            oldItem.Variables.CollectionChanged -= OnVariablesOnCollectionChanged;
                        }

                        break;
                    }
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (IPythonVariableViewModel newItem in e.NewItems)
                        {
                            newItem.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                        }

                        break;
                    }
                // A reset carries no item lists, so every item the collection now holds is
                // subscribed; VariablesChanged then removes and re-adds each handler, so one added
                // here is not doubled.
                case NotifyCollectionChangedAction.Reset:
                    {
                        foreach (IPythonVariableViewModel obj in (System.Collections.IEnumerable)sender)
                        {
                            obj.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                        }

                        break;
                    }
            }

            VariablesChanged();
        }

        private void OnVariablesOnCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            VariablesChanged();
        }

        private void VariablesChanged()
        {
            _allVariables.Clear();
            _allVariables.AddRange(RootVariables);

            foreach (var pythonVariableViewModel in RootVariables)
            {
                // OfType skips placeholder children, so levels that have not been loaded add
                // nothing to the flat list.
                _allVariables.AddRange(pythonVariableViewModel.FlattenHierarchy(pv => pv.Variables.OfType<PythonVariableViewModel>()));
            }

            var realValuePythonVariables = _allVariables.Where(v => v.RealValue != null);

            foreach (var pythonVariableViewModel in realValuePythonVariables)
            {
                var type = pythonVariableViewModel.RealValue.GetType();

                // Types are compared exactly, so a value of a subclass gets its own entry; new
                // entries start shown.
                if (!VariableTypes.Any(vt => vt.Type == type))
                {
                    VariableTypes.Add(new PythonVariableTypeViewModel() { Type = type, IsShown = true });
                }
            }

            _allVariables.ForEach(v =>
            {
                if (v.Variables != null)
                {
                    CollectionViewSource.GetDefaultView(v.Variables).Filter = FilterVariable;
                    // Removing before adding keeps a single handler per list however often this
                    // runs.
                    v.Variables.CollectionChanged -= OnVariablesOnCollectionChanged;
                    v.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                }
            });

            RefreshFilters();
        }

        private void RefreshFilters()
        {
            CollectionViewSource.GetDefaultView(RootVariables).Refresh();

            _allVariables.ForEach(v =>
            {
                if (v.Variables != null)
                {
                    CollectionViewSource.GetDefaultView(v.Variables).Refresh();
                }
            });

            CollectionViewSource.GetDefaultView(VariableTypes).Refresh();
        }

        /// <summary>
        /// Placeholders always pass, and a null value passes only while ShowNullValues is on. Any
        /// other value passes only if a shown entry matches its exact runtime type. Example: with
        /// the Int32 entry unchecked and the filter command run, a variable holding 5 is hidden
        /// while one holding a string stays.
        /// </summary>
        private bool FilterVariable(object v)
        {
            IPythonVariableViewModel variable = v as IPythonVariableViewModel;

            if (variable != null)
            {
                if (variable is PythonVariablePlaceHolder)
                {
                    return true;
                }
                else if (variable.RealValue == null)
                {
                    return ShowNullValues;
                }
                else if (_variableTypes.Any(vt => vt.IsShown && vt.Type == variable.RealValue.GetType()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An entry is listed only while at least one loaded non-null variable has exactly its
        /// type.
        /// </summary>
        private bool FilterVariableType(object vt)
        {
            PythonVariableTypeViewModel variableType = vt as PythonVariableTypeViewModel;

            if (variableType != null && _allVariables.Any(v => v.RealValue != null && v.RealValue.GetType() == variableType.Type))
            {
                return true;
            }

            return false;
        }
    }
}
