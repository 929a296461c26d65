/*
 * A base for field view models that mirror a multi-valued field as an ObservableCollection of
 * items. The constructor creates Items and lets the subclass fill it through RefreshCollection. It
 * then subscribes to the field's PropertyChanged, so every Count change calls RefreshCollection
 * again. Dispose unsubscribes, disposes the items when T implements IDisposable, and drops Items.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Data.Fields;
using Data.Models;

namespace WPFComponents.ModelPresenter
{
    public abstract class FieldsVM<T> : FieldVM 
    {
        public FieldsVM(string name, IField multiField) : base(name, multiField)
        {
            Items = new ObservableCollection<T>();
            // This is called from the base constructor, so the subclass override runs before the
            // subclass constructor body.
            RefreshCollection();

            ((INotifyPropertyChanged) multiField).PropertyChanged += MultiField_PropertyChanged;
        }

        private void MultiField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Count changes trigger a refresh; other property changes are ignored.
            if (e.PropertyName == "Count")
            {
                RefreshCollection();
            }
        }

        protected abstract void RefreshCollection();

        #region Properties

        public ObservableCollection<T> Items { get; private set; }

        public override bool IsEmpty
        {
            get { return Items.Count == 0; }
        }

        #endregion

        #region Methods

        public override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }
            
            if (disposing)
            {
                ((INotifyPropertyChanged)Instance).PropertyChanged -= MultiField_PropertyChanged;
                if (typeof(IDisposable).IsAssignableFrom(typeof(T)))
                {
                    foreach (var item in Items)
                    {
                        var disposable = ((IDisposable)item);
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    
                }
                // Items is null after disposal.
                Items = null;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
