using System;
using VisualHint.SmartPropertyGrid;

namespace Components.PropertiesView.Model
{
	/// <summary>
	/// One named value of a <see cref="PropertyStore"/>, shown as a row of a PropertiesControl
	/// under its category. Changing the name, category, value or attributes makes the store raise
	/// UpdateProperty, so a bound control follows.
	/// </summary>
	public class Property : IDisposable
	{
		private string _name;
		private string _category;
		private string _value;
		private PropertyAttributes _attributes;

		/// <summary>
		/// Subclasses may set this before the row is built; UpdateCheckState changes it later.
		/// </summary>
		protected PropertyCheckBoxState _checkState;

		/// <summary>
		/// Raised with this property as sender when a shown field changes, and when Mark is called.
		/// </summary>
		internal event EventHandler Changed;
		internal event EventHandler Marked;

		public Property(string name, string category, string value)
		{
			_name = name;
			_category = category;
			_value = value;
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Null or empty puts the property in the general category.
		/// </summary>
		public string Category
		{
			get { return _category; }
			set
			{
				_category = value;
				OnChanged();
			}
		}

		public string Value
		{
			get { return _value; }
			set
			{
				_value = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Shown as the row's comment.
		/// </summary>
		public string Description { get; set; }

		public PropertyAttributes Attributes
		{
			get { return _attributes; }
			set
			{
				_attributes = value;
				OnChanged();
			}
		}

		public PropertyCheckBoxState CheckState
		{
			get { return _checkState; }
		}

		/// <summary>
		/// The row that shows this property; set by the control that shows it.
		/// </summary>
		internal PropertyEnumerator PropertyEnumerator { get; set; }

		/// <summary>
		/// Asks a bound control to select this property's row.
		/// </summary>
		public void Mark()
		{
			var handler = Marked;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the user selects the row.
		/// </summary>
		internal void CallOnClick()
		{
			OnClick();
		}

		/// <summary>
		/// Called when the user checks or unchecks the row; OnCheckStateChange runs only on a
		/// change.
		/// </summary>
		internal void UpdateCheckState(PropertyCheckBoxState checkState)
		{
			if (_checkState != checkState)
			{
				_checkState = checkState;
				OnCheckStateChange();
			}
		}

		protected virtual void OnClick()
		{
		}

		protected virtual void OnCheckStateChange()
		{
		}

		public virtual void Dispose()
		{
		}

		private void OnChanged()
		{
			var handler = Changed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
