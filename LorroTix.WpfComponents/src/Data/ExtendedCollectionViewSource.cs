using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using LorroTix.Filters;

namespace LorroTix.WpfComponents.Data
{

	/// <summary>
	/// Collection view source whose filter is a Filter object (optionally a FilterGroup) and whose
	/// ListCollectionView sort comes from CustomSort. Changes inside the filter raise weak events
	/// that refresh the view.
	/// </summary>
	public class ExtendedCollectionViewSource : CollectionViewSource, IFilterable, INotifyPropertyChanged
	{
		public static readonly DependencyProperty ActiveFilterProperty = DependencyProperty.Register("ActiveFilter", typeof(Filter), typeof(ExtendedCollectionViewSource), new UIPropertyMetadata(OnActiveFilterChanged));
		public static readonly DependencyProperty SaveCurrentItemWhileFilteringProperty = DependencyProperty.Register("SaveCurrentItemWhileFiltering", typeof(bool), typeof(ExtendedCollectionViewSource), new UIPropertyMetadata(BooleanBoxes.FalseBox));
		public static readonly DependencyProperty CustomSortProperty = DependencyProperty.Register("CustomSort", typeof(IComparer), typeof(ExtendedCollectionViewSource), new UIPropertyMetadata(OnCustomSortChanged));

		// Fields...
		protected bool _isFiltering;

		/// <summary>
		/// Filter handler and CustomSort live on the view, not on this source, so they must be
		/// moved over whenever the view is replaced.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == ViewProperty)
			{
				CollectionView oldView = e.OldValue as CollectionView;
				CollectionView newView = e.NewValue as CollectionView;

				if (oldView != null)
				{
					// Pending edits are ended first because ListCollectionView throws if Filter or
					// sorting changes during an edit or add.
					EndEditMode(oldView);

					oldView.Filter -= OnViewSourceFilter;
				}

				if (newView != null)
				{
					EndEditMode(newView);

					// Deferring means attaching the filter and the sort causes one refresh instead
					// of two.
					using (newView.DeferRefresh())
					{
						if (ActiveFilter != null)
							newView.Filter += OnViewSourceFilter;

						if (newView is ListCollectionView)
						{
							IComparer sort = CustomSort;

							if (sort != null)
								((ListCollectionView) newView).CustomSort = sort;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returning true keeps the item in the view.
		/// </summary>
		private bool OnViewSourceFilter(object item)
		{
			// We don't want to filter out our current item. The view doesn't like it if the current item
			// pops out of existence.
			if (SaveCurrentItemWhileFiltering)
			{
				// Note that we could do this better by detecting item replacements.
				ICollectionView view = View;
				// The current item is kept even when it fails the filter, so currency does not
				// jump while filtering.
				if (view != null && view.CurrentItem == item)
					return true;
			}

			// A null filter lets every item through.
			var f = this.ActiveFilter;
			return f == null || f.PassesFilter(item);
		}


		#region IFilterable Members

		Filter IFilterable.Filter
		{
			get
			{
				return (Filter) GetValue(ActiveFilterProperty);
			}
		}

		/// <summary>
		/// Gets the value which indicates whether the collection view is being filtered.
		/// </summary>
		public bool IsFiltered
		{
			get
			{
				return _isFiltering;
			}
			protected set
			{
				if (_isFiltering != value)
				{
					_isFiltering = value;
					OnPropertyChanged("IsFiltered");
				}
			}
		}

		/// <summary>
		/// Applies a filter. Enables read-only IsFiltered property.
		/// </summary>
		public void ApplyFilter(Filter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			this.ActiveFilter = filter;
		}

		/// <summary>
		/// Clears the filter. Disables read-only IsFiltered property.
		/// </summary>
		public void ClearFilter()
		{
			this.ActiveFilter = null;
		}

		/// <summary>
		/// Gets or sets the filter. Setting a filter enables read-only IsFiltered property.
		/// </summary>
		public Filter ActiveFilter
		{
			get
			{
				return (Filter) GetValue(ActiveFilterProperty);
			}
			set
			{
				SetValue(ActiveFilterProperty, value);
			}
		}

		/// <summary>
		/// Subscriptions use weak event managers, so a filter that outlives this source does not
		/// keep it alive.
		/// </summary>
		private static void OnActiveFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExtendedCollectionViewSource cvs = (ExtendedCollectionViewSource) d;
			Filter oldValue = (Filter) e.OldValue;
			Filter newValue = (Filter) e.NewValue;

			// Unsubscribe from old filter.
			if (oldValue is FilterGroup)
				CollectionChangedEventManager.RemoveListener(((FilterGroup) oldValue).Filters, cvs);

			// Subscribe to new filter.
			if (newValue is FilterGroup)
				CollectionChangedEventManager.AddListener(((FilterGroup) newValue).Filters, cvs);


			if (oldValue != null)
				PropertyChangedEventManager.RemoveListener(oldValue, cvs, string.Empty);


			// With a filter, the view calls OnViewSourceFilter; without one, the handler is
			// detached and every item shows.
			if (newValue != null)
			{
				PropertyChangedEventManager.AddListener(newValue, cvs, string.Empty);

				if (cvs.View != null)
				{
					EndEditMode(cvs.View);

					cvs.View.Filter += cvs.OnViewSourceFilter;
				}
			}
			else if (cvs.View != null)
			{
				EndEditMode(cvs.View);

				cvs.View.Filter -= cvs.OnViewSourceFilter;
			}

			// IsFiltered follows whether a filter is set; PropertyChanged is raised only when that
			// flips.
			cvs.IsFiltered = (newValue != null);
		}

		/// <summary>
		/// Gets or sets whether the current item should be maintained regardless of filter.
		/// </summary>
		public bool SaveCurrentItemWhileFiltering
		{
			get
			{
				return (bool) GetValue(SaveCurrentItemWhileFilteringProperty);
			}
			set
			{
				SetValue(SaveCurrentItemWhileFilteringProperty, value);
			}
		}


		public IComparer CustomSort
		{
			get
			{
				return (IComparer) GetValue(CustomSortProperty);
			}
			set
			{
				SetValue(CustomSortProperty, value);
			}
		}

		/// <summary>
		/// Only a ListCollectionView supports CustomSort; other view types ignore this property.
		/// </summary>
		private static void OnCustomSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExtendedCollectionViewSource cvs = (ExtendedCollectionViewSource) d;

			if (cvs.View is ListCollectionView)
			{
				EndEditMode(cvs.View);

				((ListCollectionView) cvs.View).CustomSort = (e.NewValue as IComparer);
			}
		}
		#endregion

		#region WeakEventListener Members

		/// <summary>
		/// Receives the events.
		/// </summary>
		/// <param name="managerType">Type of the manager.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		/// <returns></returns>
		protected override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Filters added to or removed from a group gain or lose a property listener, so
			// changes inside any child filter also refresh the view.
			base.ReceiveWeakEvent(managerType, sender, e);

			if (managerType == typeof(CollectionChangedEventManager))
			{
				var ne = (NotifyCollectionChangedEventArgs) e;

				if (ne.NewItems != null)
					foreach (Filter f in ne.NewItems)
						PropertyChangedEventManager.AddListener(f, this, string.Empty);

				if (ne.OldItems != null)
					foreach (Filter f in ne.OldItems)
						PropertyChangedEventManager.RemoveListener(f, this, string.Empty);
			}

			// Any change to the group list or to a filter's properties re-runs the filter over all
			// items.
			if (managerType == typeof(CollectionChangedEventManager) || managerType == typeof(PropertyChangedEventManager))
			{
				// This will cause the view source to get reapplied...
				if (this.View != null)
				{
					EndEditMode(this.View);
					this.View.Refresh();
				}
			}

			return true;
		}

		#endregion

		#region Event Management Helpers

		/// <summary>
		/// IEditableObject items are cancelled so their changes revert; other items cannot be
		/// cancelled by ListCollectionView, so they are committed. Views other than
		/// ListCollectionView are left as they are.
		/// </summary>
		private static void EndEditMode(ICollectionView view)
		{
			var lcv = view as ListCollectionView;

			if (lcv != null)
			{
				if (lcv.IsEditingItem)
				{
					if (lcv.CurrentEditItem is IEditableObject)
						lcv.CancelEdit();	// Cancel by default.
					else
						lcv.CommitEdit();
				}

				if (lcv.IsAddingNew)
				{
					if (lcv.CurrentAddItem is IEditableObject)
						lcv.CancelNew();	// Cancel by default.
					else
						lcv.CommitNew();
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}

}
