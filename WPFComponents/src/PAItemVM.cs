using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Fields;
using Data.Files;
using Data.Models;
using Services;
using Services.JumpService;
using Services.Translation;
using WPFComponents.Utils.MVVM;

namespace WPFComponents
{
    /// <summary>
    /// Base of the rows shown in the grids: wraps one identifiable item (a model or a file node)
    /// with the row state the grid shows - its number, selection, bookmark and the places the user
    /// can jump to from it. Jump targets are built on Load and dropped on Unload, so only the rows
    /// of the pages in memory hold them.
    /// </summary>
    public class PAItemVM : BaseViewModel, ITranslatable, IDisposable
    {
        protected readonly List<JumpTarget> _jumpTargets = new List<JumpTarget>();
        protected bool _isInitialized;

        private Guid? _id;
        private int _index;
        private bool _isSelected;
        private EntityBookmark _bookmark;
        private bool _disposed;

        public PAItemVM(IIdentifiable data)
        {
            Data = data;
        }

        public IIdentifiable Data { get; private set; }

        /// <summary>
        /// The item's own id unless one was given, as rows without an item (analytics) do.
        /// </summary>
        public Guid Id
        {
            get { return _id ?? (Data != null ? Data.Id : Guid.Empty); }
            set { _id = value; }
        }

        /// <summary>
        /// One-based row number shown in the grid's index column.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    OnPropertyChanged(nameof(Index));
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// The project bookmark on this row's item, or null; a row is bookmarked exactly when it
        /// has one.
        /// </summary>
        public EntityBookmark Bookmark
        {
            get { return _bookmark; }
            set
            {
                if (_bookmark != value)
                {
                    _bookmark = value;
                    OnPropertyChanged(nameof(Bookmark));
                    OnPropertyChanged(nameof(IsBookmarked));
                }
            }
        }

        public bool IsBookmarked
        {
            get { return _bookmark != null; }
        }

        /// <summary>
        /// Where the row was created; models shown as the source of an event also offer a jump to
        /// that source, and rows of the location pane offer no further jumps.
        /// </summary>
        public CreationContext CreationContext { get; set; }

        public IEnumerable<JumpTarget> JumpTargets
        {
            get { return _jumpTargets; }
        }

        public virtual void Load()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;
            InitializeJumpTargets();
        }

        public virtual void Unload()
        {
            _jumpTargets.Clear();
            _isInitialized = false;
        }

        protected virtual void InitializeJumpTargets()
        {
            _jumpTargets.Clear();
            AddExistedJumpTargets();
        }

        /// <summary>
        /// Adds a jump to the file system for every file the item refers to that exists: the item
        /// itself when it is a file node, else the files held in the model's node fields.
        /// </summary>
        protected void AddExistedJumpTargets()
        {
            var node = Data as Node;
            if (node != null)
            {
                _jumpTargets.Add(new JumpTarget(node, JumpTargetType.DataFile));
                return;
            }

            var model = Data as Model;
            if (model == null)
                return;

            foreach (var field in model.GetFields().Select(f => f.Value).OfType<NodeField>())
            {
                if (field.Value != null)
                {
                    _jumpTargets.Add(new JumpTarget(field.Value, JumpTargetType.DataFile));
                }
            }
        }

        #region Translation

        public virtual bool IsTranslated
        {
            get { return TranslationService.IsTranslated(Id); }
        }

        /// <summary>
        /// True while the row shows its translation rather than the original text.
        /// </summary>
        public virtual bool IsCurrentlyTranslated
        {
            get
            {
                var translation = TranslationService.GetItemTranslationData(Id);
                return translation != null && !translation.ShowOriginal;
            }
        }

        public virtual void RaiseTranslationChanged()
        {
            OnPropertyChanged(nameof(IsTranslated));
            OnPropertyChanged(nameof(IsCurrentlyTranslated));
        }

        public virtual bool ShouldTranslate()
        {
            return false;
        }

        public virtual Dictionary<ITranslatable, List<KeyValuePair<string, string>>> GetFieldsToTranslate()
        {
            return new Dictionary<ITranslatable, List<KeyValuePair<string, string>>>();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _jumpTargets.Clear();
                _bookmark = null;
            }
            _disposed = true;
        }

        #endregion
    }
}
