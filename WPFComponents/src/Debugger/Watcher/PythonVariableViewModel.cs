/*
 * Holds one Python value in the watcher tree and loads its members on demand through the script
 * engine. Setting RealValue stores the value and its ToString text, and adds a placeholder child
 * if the value has members. Expanding swaps the placeholder for one child per member name, each
 * repeating the pattern. Changes in descendants' lists are re-raised on this item's own list, so
 * root listeners hear of loads anywhere below.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Scripting.Hosting;
using Utils.Collections;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Debugger.Watcher
{
    public class PythonVariableViewModel : BaseViewModel, IPythonVariableViewModel
    {
        private readonly ScriptScope _scriptScope;

        private readonly ObservableCollectionEx<IPythonVariableViewModel> _variables
            = new ObservableCollectionEx<IPythonVariableViewModel>();

        private bool _isExpanded;

        private string _name;

        private string _value;

        private object _realValue;

        public PythonVariableViewModel(ScriptScope scriptScope)
        {
            _scriptScope = scriptScope;
            // RealValue is still null here, so this asks the engine for members of null. The
            // RealValue setter checks again and adds only to an empty list, so at most one
            // placeholder results.
            if (HasSubItems) _variables.Add(new PythonVariablePlaceHolder());
            _variables.CollectionChanged += VariablesCollectionChanged;
        }

        /// <summary>
        /// Only Add and Remove change subscriptions; other actions, such as the reset that Clear
        /// raises, leave them as they are.
        /// </summary>
        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (IPythonVariableViewModel oldItem in e.OldItems)
                        {
                            if (oldItem.Variables != null)
                            {
                                oldItem.Variables.CollectionChanged -= OnVariablesOnCollectionChanged;
                            }
                        }

                        break;
                    }
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (IPythonVariableViewModel newItem in e.NewItems)
                        {
                            if (newItem.Variables != null)
                            {
                                newItem.Variables.CollectionChanged += OnVariablesOnCollectionChanged;
                            }
                        }

                        break;
                    }
            }
        }

        private void OnVariablesOnCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            // Re-raising the descendant's event on this list passes it one level further up the
            // tree.
            _variables.RaiseCollectionChanged(e);
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public object RealValue
        {
            get
            {
                return _realValue;
            }
            set
            {
                _realValue = value;
                Value = _realValue == null ? null : _realValue.ToString();
                // Children are added only to an empty list, so assigning a new value keeps any
                // children already present.
                if (!_variables.Any() && HasSubItems) _variables.Add(new PythonVariablePlaceHolder());
            }
        }

        public bool HasSubItems
        {
            get
            {
                // Not cached: each read asks the engine for the member names of the current value.
                return _scriptScope.Engine.Operations.GetMemberNames(RealValue).Any();
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                LazyLoadVariables();
            }
        }

        private void LazyLoadVariables()
        {
            // Loading runs only on expansion and only while a placeholder is present, so each item
            // loads its members once and collapsing keeps them.
            if (!_isExpanded)
                return;

            bool containsPlaceHolder = _variables.OfType<PythonVariablePlaceHolder>().Any();
            if (containsPlaceHolder)
            {
                _variables.Clear();
                var memberViewModels = new ObservableCollection<IPythonVariableViewModel>();
                var memberNames = _scriptScope.Engine.Operations.GetMemberNames(RealValue);

                foreach (var memberName in memberNames)
                {
                    // Each member becomes a new view model sharing the scope, with its own
                    // placeholder if it has members, so the tree grows one level per expansion.
                    var memberValue = _scriptScope.Engine.Operations.GetMember(RealValue, memberName);

                    var memberViewModel = new PythonVariableViewModel(_scriptScope) { Name = memberName, RealValue = memberValue };
                    memberViewModels.Add(memberViewModel);
                }

                _variables.ReplaceRange(memberViewModels);
            }
        }

        public ObservableCollectionEx<IPythonVariableViewModel> Variables
        {
            get
            {
                return _variables;
            }
        }
    }
}
