using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Components.PropertiesView.Model
{
	/// <summary>
	/// The properties a PropertiesControl shows. Adding, removing or replacing properties raises
	/// CollectionChanged; a change of a property in the list raises UpdateProperty, and its Mark
	/// raises MarkProperty, both with the property as sender.
	/// </summary>
	public class PropertyStore : IDisposable
	{
		// The properties whose events are followed; Reset carries no old items, so they are kept
		// here.
		private readonly List<Property> _followed = new List<Property>();

		public event EventHandler UpdateProperty;
		public event EventHandler MarkProperty;

		public PropertyStore()
		{
			Properties = new ObservableCollection<Property>();
			Properties.CollectionChanged += OnPropertiesChanged;
		}

		public ObservableCollection<Property> Properties { get; private set; }

		/// <summary>
		/// Stops following the properties; the properties themselves are left as they are.
		/// </summary>
		public virtual void Dispose()
		{
			Properties.CollectionChanged -= OnPropertiesChanged;
			foreach (var property in _followed)
			{
				Unfollow(property);
			}
			_followed.Clear();
		}

		private void OnPropertiesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				foreach (var property in _followed)
				{
					Unfollow(property);
				}
				_followed.Clear();
				foreach (var property in Properties)
				{
					Follow(property);
				}
				return;
			}

			if (e.OldItems != null)
			{
				foreach (Property property in e.OldItems)
				{
					Unfollow(property);
					_ = _followed.Remove(property);
				}
			}
			if (e.NewItems != null)
			{
				foreach (Property property in e.NewItems)
				{
					Follow(property);
				}
			}
		}

		private void Follow(Property property)
		{
			property.Changed += OnPropertyChanged;
			property.Marked += OnPropertyMarked;
			_followed.Add(property);
		}

		private void Unfollow(Property property)
		{
			property.Changed -= OnPropertyChanged;
			property.Marked -= OnPropertyMarked;
		}

		private void OnPropertyChanged(object sender, EventArgs e)
		{
			var handler = UpdateProperty;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		private void OnPropertyMarked(object sender, EventArgs e)
		{
			var handler = MarkProperty;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
	}
}
