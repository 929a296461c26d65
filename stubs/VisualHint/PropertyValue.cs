// Stand-in, written for this project, for SmartPropertyGrid's PropertyValue: the value of a row,
// read from a member of the object the row was appended for.
using System;
using System.ComponentModel;
using System.Drawing;

namespace VisualHint.SmartPropertyGrid
{
	public class PropertyValue
	{
		private readonly Property _owner;
		private readonly object _container;
		private readonly PropertyDescriptor _member;
		private bool _readOnly;
		private PropertyGrid.ImageSources _imageSource;
		private int _imageIndex = -1;
		private Color _readOnlyForeColor = Color.Empty;

		/// <summary>
		/// The member must be a public property of the container.
		/// </summary>
		internal PropertyValue(Property owner, object container, string memberName)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			_member = TypeDescriptor.GetProperties(container)[memberName];
			if (_member == null)
			{
				throw new ArgumentException(string.Format("{0} has no property {1}.", container.GetType().Name, memberName), "memberName");
			}
			_owner = owner;
			_container = container;
		}

		/// <summary>
		/// The member's current value as text, through its type converter; empty for null.
		/// </summary>
		public string DisplayString
		{
			get
			{
				object value = _member.GetValue(_container);
				if (value == null)
				{
					return string.Empty;
				}
				return _member.Converter.ConvertToString(value) ?? string.Empty;
			}
		}

		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				_owner.Grid.UpdateRow(_owner);
			}
		}

		/// <summary>
		/// With Embedded, ImageIndex picks an image of the grid's ImageList.
		/// </summary>
		public PropertyGrid.ImageSources ImageSource
		{
			get { return _imageSource; }
			set
			{
				_imageSource = value;
				_owner.Grid.UpdateRow(_owner);
			}
		}

		public int ImageIndex
		{
			get { return _imageIndex; }
			set
			{
				_imageIndex = value;
				_owner.Grid.UpdateRow(_owner);
			}
		}

		/// <summary>
		/// Text colour of this value while read-only; Color.Empty takes the grid's ReadOnlyForeColor.
		/// </summary>
		public Color ReadOnlyForeColor
		{
			get { return _readOnlyForeColor; }
			set
			{
				_readOnlyForeColor = value;
				_owner.Grid.UpdateRow(_owner);
			}
		}
	}
}
