/*
 * Shows only the first CompactItemsCount entries of Items through the CompactItems collection, and
 * reports whether any items were left out. The CompactItems getter creates a CompactList on first
 * read. From then on, any change to Items or to CompactItemsCount rebuilds that list and raises a
 * Reset notification. Each rebuild also sets the read-only IsCompactionNeeded flag and clears
 * IsExpanded when every item already fits. Before CompactItems is first read, count changes have
 * no effect because the list doesn't exist yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace LorroTix.UI.Controls
{
	public class CompactItemsControl : ItemsControl
	{
		static CompactItemsControl()
		{
			// Defaults to false and binds two-way by default, so a plain binding on IsExpanded
			// also pushes changes back to its source.
			IsExpandedProperty = DependencyProperty.Register(
				"IsExpanded",
				typeof(bool),
				typeof(CompactItemsControl),
				new FrameworkPropertyMetadata(
					BooleanBoxes.FalseBox,
					FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

			// Default count is 5; each change goes through OnCompactItemsCountChanged and rebuilds
			// the list.
			CompactItemsCountProperty = DependencyProperty.Register(
				"CompactItemsCount",
				typeof(int),
				typeof(CompactItemsControl),
				new UIPropertyMetadata(5, OnCompactItemsCountChanged));

			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(CompactItemsControl),
				new FrameworkPropertyMetadata(typeof(CompactItemsControl)));

			// Registered read-only, so only code holding the key can set the flag; here that is
			// CompactList.
			IsCompactionNeededPropertyKey = DependencyProperty.RegisterReadOnly(
				"IsCompactionNeeded",
				typeof(bool),
				typeof(CompactItemsControl),
				new UIPropertyMetadata(BooleanBoxes.FalseBox));

			IsCompactionNeededProperty = IsCompactionNeededPropertyKey.DependencyProperty;
		}

		public static readonly DependencyProperty IsExpandedProperty;

		public bool IsExpanded
		{
			get => BooleanBoxes.Unbox(GetValue(IsExpandedProperty));
			set => SetValue(IsExpandedProperty, BooleanBoxes.Box(value));
		}

		public static readonly DependencyProperty IsCompactionNeededProperty;
		private static readonly DependencyPropertyKey IsCompactionNeededPropertyKey;

		public bool IsCompactionNeeded => BooleanBoxes.Unbox(GetValue(IsCompactionNeededProperty));

		public static readonly DependencyProperty CompactItemsCountProperty;

		public CompactItemsControl()
		{
		}

		public int CompactItemsCount
		{
			get => (int)this.GetValue(CompactItemsCountProperty);
			set => this.SetValue(CompactItemsCountProperty, value);
		}

		private static void OnCompactItemsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = (CompactItemsControl)d;
			c.OnCompactItemsCountChanged((int)e.OldValue, (int)e.NewValue);
		}

		protected virtual void OnCompactItemsCountChanged(int oldValue, int NewValue)
		{
			// Null until CompactItems has been read; after that the list is rebuilt with the new
			// count.
			_compactList?.RecalculateItems();
		}

		public IEnumerable CompactItems
		{
			get
			{
				// Created lazily; later reads return the same instance, which stays subscribed to
				// Items.
				if (_compactList == null)
					_compactList = new CompactList(this);

				return _compactList;
			}
		}

		/// <summary>
		/// Raises its own CollectionChanged because a List&lt;object&gt; alone gives binding
		/// targets no notice of a rebuild.
		/// </summary>
		private class CompactList : List<object>, INotifyCollectionChanged
		{
			public CompactList(CompactItemsControl owner)
			{
				_owner = owner;
				CalculateItems();

				((INotifyCollectionChanged)owner.Items).CollectionChanged += OnCompactListItemsCollectionChanged;
			}

			private void OnCompactListItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				RecalculateItems();
			}

			public event NotifyCollectionChangedEventHandler CollectionChanged;

			internal void RecalculateItems()
			{
				// Clearing first makes CalculateItems fill an empty list instead of appending
				// duplicates.
				Clear();
				CalculateItems();
				NotifyCollectionChanged();
			}

			private void CalculateItems()
			{
				// With 8 items and a count of 5, five entries are added and IsCompactionNeeded
				// becomes true; with 3 items, three are added and it becomes false. A count of
				// zero or below adds nothing, so the flag is true whenever any item exists.
				var compactItems = Math.Min(_owner.Items.Count, _owner.CompactItemsCount);

				for (var i = 0; i < compactItems; i++)
					Add(_owner.Items[i]);

				var hasMoreUnshownItems = Count < _owner.Items.Count;
				_owner.SetValue(IsCompactionNeededPropertyKey, BooleanBoxes.Box(hasMoreUnshownItems));

				// SetCurrentValue keeps any binding on IsExpanded in place, where SetValue would
				// replace it.
				if (!hasMoreUnshownItems)
					_owner.SetCurrentValue(IsExpandedProperty, BooleanBoxes.FalseBox);
			}

			private void NotifyCollectionChanged()
			{
				CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}

			private readonly CompactItemsControl _owner;
		}

		private CompactList _compactList;
	}
}
