/*
 * Backs a watch window for a Python script scope. It lists the scope's variables as a tree and
 * lets the user filter them by runtime value type and by whether the value is null. Setting
 * ScriptScope rebuilds the root variables. Change notifications from the roots and from every
 * nested Variables collection then rebuild a flat list of all variables, add any newly seen value
 * types and re-filter. The filters sit on each collection's default view, so views bound to these
 * collections show only what FilterVariable and FilterVariableType accept.
 */
using Microsoft.Scripting.Hosting;
using Utils.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WPFComponents.Utils.MVVM;
using System.Windows.Data;
using System.Windows.Input;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace Presentation.Debugger.Watcher
{
    public class PythonDebuggerWatcherViewModel : BaseViewModel
    {
        private ScriptScope _scriptScope;

        public ICommand FilterByTypeCommand
        {
            get
            {
                // Created on first use; it changes no IsShown flag itself and only re-applies the
                // filters, so type choices made elsewhere take effect when it runs.
                return _filterByTypeCommand ?? (_filterByTypeCommand = new ActionCommand(RefreshFilters));
            }
        }

        public bool ShowNullValues
        {
            get
            {
                return _showNullValues;
            }
            set
            {
                _showNullValues = value;
                // Re-filters on every assignment, even when the value is unchanged.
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
            get
            {
                return _scriptScope;
            }
            set
            {
                // Expects a non-null scope, since the rebuild calls GetItems on it.
                _scriptScope = value;
                RebuildRootVariables();
            }
        }

        /// <summary>
        /// Flat list of every root and nested variable, rebuilt by VariablesChanged and read by
        /// both filters.
        /// </summary>
        private readonly List<PythonVariableViewModel> _allVariables = new List<PythonVariableViewModel>();                          
        private readonly ObservableCollectionEx<PythonVariableViewModel> _rootVariables = new ObservableCollectionEx<PythonVariableViewModel>();
        private readonly ObservableCollection<PythonVariableTypeViewModel> _variableTypes = new ObservableCollection<PythonVariableTypeViewModel>();
        private ActionCommand _filterByTypeCommand;
        private bool _showNullValues;

        public PythonDebuggerWatcherViewModel()
        {                      
            // Nested collections get the same variable filter later, in VariablesChanged, as they
            // appear.
            CollectionViewSource.GetDefaultView(_rootVariables).Filter = FilterVariable;
            CollectionViewSource.GetDefaultView(_variableTypes).Filter = FilterVariableType;
            _rootVariables.CollectionChanged += VariablesCollectionChanged;
        }

        private void RebuildRootVariables()
        {
            var items = ScriptScope.GetItems();

            _rootVariables.Clear();
            // Each scope entry becomes a root view model named after its key, holding its value
            // and the scope.
            _rootVariables.ReplaceRange(items.Select(v => new PythonVariableViewModel(_scriptScope)
                                                              {
                                                                  Name = v.Key,
                                                                  RealValue = v.Value                                                               
                                                              }));           
        }

        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove unhooks and Add hooks the nested Variables collection of each item, so
            // changes anywhere in the tree come back through this handler.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IPythonVariableViewModel pythonVariableViewModel in e.OldItems)
                {
                    if (pythonVariableViewModel.Variables != null)
                        pythonVariableViewModel.Variables.CollectionChanged -= OnVariablesOnCollectionChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IPythonVariableViewModel pythonVariableViewModel in e.NewItems)
                {
                    if (pythonVariableViewModel.Variables != null)
                        pythonVariableViewModel.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no item list, so the items still in the sending collection are
                // hooked instead.
                foreach (IPythonVariableViewModel pythonVariableViewModel in (System.Collections.IEnumerable)sender)
                {
                    if (pythonVariableViewModel.Variables != null)
                        pythonVariableViewModel.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                }
            }
            
            VariablesChanged();
        }

        private void OnVariablesOnCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            // The sender here is the nested collection, so its own added items are hooked in turn,
            // reaching deeper levels.
            VariablesCollectionChanged(s, e);
        }

        private void VariablesChanged()
        {            
            _allVariables.Clear();
            _allVariables.AddRange(RootVariables);

            foreach (PythonVariableViewModel variable in RootVariables)
            {
                _allVariables.AddRange(variable.FlattenHierarchy(pv => pv.Variables.OfType<PythonVariableViewModel>()));
            }

            var objects = _allVariables.Where(v => v.RealValue != null);

            foreach (var pythonVariableViewModel in objects)
            {
                // Types are compared exactly; a value whose type derives from a listed type gets
                // its own entry.
                var type = pythonVariableViewModel.RealValue.GetType();

                if (!VariableTypes.Any(vt => vt.Type == type))
                {
                    // New types start shown, and entries are never removed here;
                    // FilterVariableType hides types that no variable currently has.
                    VariableTypes.Add(new PythonVariableTypeViewModel() { Type = type, IsShown = true });
                }
            }
            
            _allVariables.ForEach(v =>
                                      {
                                          if (v.Variables != null)
                                          {
                                              // Each nested collection's view gets the variable
                                              // filter, so every level of the tree is filtered the
                                              // same way.
                                              CollectionViewSource.GetDefaultView(v.Variables).Filter = FilterVariable;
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
        
        private bool FilterVariable(object v)
        {

            IPythonVariableViewModel variable = v as IPythonVariableViewModel;


            if (variable != null)
            {

                // Placeholders always pass, whatever the type and null settings.
                if (variable is PythonVariablePlaceHolder)
                {
                    return true;
                }

                if (variable.RealValue == null)
                {
                    return ShowNullValues;
                }

                // Example: with Int32 unticked, a variable holding 5 is hidden, while one holding
                // "a" stays visible if String is shown.
                if (VariableTypes.Any(vt => vt.IsShown && vt.Type == variable.RealValue.GetType()))
                {
                    return true;
                }
            }

            return false;
        }

        private bool FilterVariableType(object vt)
        {
            

            PythonVariableTypeViewModel variableType = vt as PythonVariableTypeViewModel;
            if (variableType != null)
            {
                // Example: after a new scope holding only integers, a String entry stays in
                // VariableTypes but fails here and is hidden.
                if (_allVariables.Any(v => v.RealValue != null && v.RealValue.GetType() == variableType.Type))
                {
                    return true;
                }                
            }

            return false;
        }
    }
}
