/*
 * Tracks which items, identified by Guid, are excluded from a report. The public SetExcluded and
 * ToggleExcluded paths funnel into the private SetExcluded(Guid, bool, bool), and changes are
 * announced to ExculsionChanged subscribers and to weakly held IWeakEventListener objects. In
 * default mode, ids never set explicitly follow the CheckAllEntities setting of
 * ViewsConfiguration. On project close, the project's nodes, models and device info are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Data;
using Data.Files;
using Data.Store;
using Infrastructure.Events.Project;
using Logic.Services.ApplicationConfiguration;
using Logic.Services.Project;
using Services;
using global::Services.Configuration;
using Utils.Collections;

namespace Logic.Services.Reports
{
    public class ExclusionManager
    {
        private readonly HashSet<Guid> _excludedFromReport = new HashSet<Guid>();

        /// <summary>
        /// When true, ids never set count as included; otherwise they count as excluded.
        /// </summary>
        private bool _checkAllEntities;

        private readonly bool _useDefaults;

        /// <summary>
        /// Ids set explicitly; it is filled only in default mode, where IsExcluded uses it to tell
        /// them apart from ids that follow the default.
        /// </summary>
        private readonly HashSet<Guid> _setItems = new HashSet<Guid>();

        public event EventHandler<ItemExclusionChangedEventArgs> ExculsionChanged;

        private readonly List<System.WeakReference> _eventReferences = new List<WeakReference>();

        public ExclusionManager(bool useDefaults)
        {
            _useDefaults = useDefaults;
            ProjectService.ProjectClosed += OnProjectClosed;
            if (useDefaults)
            {
                RefreshConfiguration();
                ApplicationConfigurationService.ConfigurationUpdated += e => RefreshConfiguration();
            }
        }

        private void RefreshConfiguration()
        {
            var config = ConfigurationService.GetSection<ViewsConfiguration>();

            _checkAllEntities = config.CheckAllEntities;
        }

        /// <summary>
        /// SetExcluded with false still adds each id to _setItems in default mode, so RemoveItems
        /// must run afterwards to return those ids to the default.
        /// </summary>
        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            foreach (var itemsInCollction in e.ProjectState.DataStore.FileSystems.Select(f => f.GetAllNodes()))
            {
                // remmove exclusions from the file system collection
                SetExcluded(itemsInCollction, false);
                RemoveItems(itemsInCollction);
                Remove(itemsInCollction);
            }
            foreach (IModelCollection collection in e.ProjectState.DataStore.Models)
            {
                SetExcluded(collection, false);
                RemoveItems(collection);
                Remove(collection);
            }
            foreach (var item in e.ProjectState.DataStore.DeviceInfo)
            {
               SetExcluded(item, false);
               Remove(item);
            }
        }
      
        public bool SetExcluded(Guid guid, bool isExcluded)
        {
            return SetExcluded(guid, isExcluded, true);
        }

        /// <summary>
        /// Returns true when either set changed, so the first explicit choice counts as a change.
        /// With defaults on and CheckAllEntities false, SetExcluded(g, false) on an unset id leaves
        /// _excludedFromReport alone but adds g to _setItems, turning it from excluded to included.
        /// </summary>
        private bool SetExcluded(Guid guid, bool isExcluded, bool riseEvent)
        {
            var resultSet = isExcluded ? _excludedFromReport.Add(guid) : _excludedFromReport.Remove(guid);
            var resultGet = _useDefaults ? _setItems.Add(guid) : false;
            if (riseEvent && (resultGet || resultSet))
            {
                OnExculsionChanged(new[] { guid }, isExcluded);
            }
            return resultSet || resultGet;
        }

        private void Remove(object obj)
        {
            var ident = obj as IIdentifiable;
            if (ident != null)
                _setItems.Remove(ident.Id);
        }

        private void RemoveItems(object obj)
        {
            var items = obj as IEnumerable;
            if (items != null)
                foreach (var o in items)
                    Remove(o);
        }

        /// <summary>
        /// Always raises an event with isExcluded false, even if nothing changed.
        /// </summary>
        public void RemoveExclusion(Guid guid)
        {
            _excludedFromReport.Remove(guid);
            _setItems.Remove(guid);
            OnExculsionChanged(new[] { guid }, false);
        }

        public void SetExcluded(object obj, bool isExcluded)
        {
            var ident = obj as IIdentifiable;
            if (ident != null)
                SetExcluded(ident.Id, isExcluded);
        }

        /// <summary>
        /// Flips the effective state, so with CheckAllEntities true an unset id reads as included
        /// and a toggle excludes it.
        /// </summary>
        public void ToggleExcluded(Guid guid)
        {
            SetExcluded(guid, !IsExcluded(guid));
        }

        public void ToggleExcluded(object obj)
        {
            var ident = obj as IIdentifiable;
            if (ident != null)
                ToggleExcluded(ident.Id);
        }

        /// <summary>
        /// Raises one event that lists only the ids that changed; the event is raised even when
        /// that list is empty.
        /// </summary>
        public void SetExcluded(IEnumerable<Guid> guids, bool isExcluded)
        {
            var itemChanges = new List<Guid>();
            foreach (var guid in guids)
            {
                if (SetExcluded(guid, isExcluded, false))
                {
                    itemChanges.Add(guid);
                }
            }
            OnExculsionChanged(itemChanges, isExcluded);
        }

        public void SetExcluded(IEnumerable items, bool isExcluded)
        {
            SetExcluded(from o in items.Cast<object>()
                        where o is IIdentifiable
                        select ((IIdentifiable)o).Id, isExcluded);
        }

        /// <summary>
        /// With defaults on and CheckAllEntities true, an unset id returns false; after
        /// SetExcluded(id, true) it returns true.
        /// </summary>
        public bool IsExcluded(System.Guid guid)
        {
            if (_useDefaults)
            {
                return _setItems.Contains(guid) ? _excludedFromReport.Contains(guid) : !_checkAllEntities;
            }
            
            return _excludedFromReport.Contains(guid);
        }

        public bool IsExcluded(object obj)
        {
            var ident = obj as IIdentifiable;
            return ident != null && IsExcluded(ident.Id);
        }

        /// <summary>
        /// Returns the live set, not a copy, and it omits ids that are excluded only by default.
        /// </summary>
        public IEnumerable<Guid> ExcludedItems
        {
            get
            {
                return _excludedFromReport;
            }
        }

        private void OnExculsionChanged(IEnumerable<Guid> guids, bool isExcluded)
        {
            var handler = ExculsionChanged;
            var args = new ItemExclusionChangedEventArgs(guids, isExcluded);
            if (handler != null)
            {
                handler(null, args);
            }
            InvokeEvnets(args);
        }

        public void RegisterWeakEvent(IWeakEventListener listener)
        {
            _eventReferences.Add(new WeakReference(listener));
        }

        public void UnRegisterWeakEvent(IWeakEventListener listener)
        {
            _eventReferences.RemoveAll(r => ReferenceEquals(r.Target, listener));
        }

        /// <summary>
        /// Iterates backwards so that RemoveAt on a dead reference does not skip entries.
        /// </summary>
        private void InvokeEvnets(ItemExclusionChangedEventArgs args)
        {
            for (int i = _eventReferences.Count - 1; i > -1; i--)
            {
                if (_eventReferences[i].IsAlive)
                {
                    ((IWeakEventListener)_eventReferences[i].Target).ReceiveWeakEvent(GetType(), this, args);
                }
                else
                {
                    _eventReferences.RemoveAt(i);
                }
            }
        }
    }

    public class ItemExclusionChangedEventArgs : System.EventArgs
    {

        /// <summary>
        /// Copies the ids so that later changes to the source do not alter the event.
        /// </summary>
        public ItemExclusionChangedEventArgs(IEnumerable<System.Guid> items, bool isExcluded)
        {
            Items = new HashSet<Guid>(items);
            IsExcluded = isExcluded;
        }

        public bool IsContained(Guid guid)
        {
            return Items.Contains(guid);
        }

        public bool IsContained(object item)
        {
            if (item == null)
            {
                return false;
            }
            var ident = item as IIdentifiable;
            return ident != null ? IsContained(ident.Id) : false;
        }

        public HashSet<Guid> Items { get; private set; }
        public bool IsExcluded { get; private set; }
    }
}
