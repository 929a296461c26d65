// Stand-in, written for this project, for SmartPropertyGrid's PropertyEnumerator: a position in the
// grid's tree of rows that walks either the rows of one level (siblings) or a whole subtree depth
// first (deep). Past the end its Property is null, and two enumerators are equal when they stand on
// the same row.
namespace VisualHint.SmartPropertyGrid
{
	public class PropertyEnumerator
	{
		internal enum Walk
		{
			Sibling,
			VisibleSibling,
			Deep
		}

		private readonly Walk _walk;
		// Sibling walks go over the children of _scope; a deep walk over the subtree of _scope.
		private readonly Property _scope;
		private readonly Property _root;
		private Property _current;

		internal PropertyEnumerator(Walk walk, Property scope, Property current, Property root)
		{
			_walk = walk;
			_scope = scope;
			_current = current;
			_root = root;
		}

		internal Property Current
		{
			get { return _current; }
		}

		/// <summary>
		/// The row at this position; null past the end.
		/// </summary>
		public Property Property
		{
			get { return _current; }
		}

		/// <summary>
		/// 0 for root categories, one more for each level below; -1 past the end.
		/// </summary>
		public int Depth
		{
			get
			{
				if (_current == null)
				{
					return -1;
				}
				int depth = 0;
				for (var p = _current.ParentProperty; p != _root; p = p.ParentProperty)
				{
					depth++;
				}
				return depth;
			}
		}

		/// <summary>
		/// The row above, walking its own level; past the end for a root category.
		/// </summary>
		public PropertyEnumerator Parent
		{
			get
			{
				if (_current == null || _current.ParentProperty == _root)
				{
					return new PropertyEnumerator(Walk.Sibling, _root, null, _root);
				}
				var parent = _current.ParentProperty;
				return new PropertyEnumerator(Walk.Sibling, parent.ParentProperty, parent, _root);
			}
		}

		/// <summary>
		/// Walks the rows directly below this one, from the first.
		/// </summary>
		public PropertyEnumerator Children
		{
			get
			{
				var scope = _current ?? _root;
				var first = scope.ChildProperties.Count > 0 ? scope.ChildProperties[0] : null;
				return new PropertyEnumerator(Walk.Sibling, scope, first, _root);
			}
		}

		/// <summary>
		/// How many rows this enumerator walks: the rows of its level, or of its subtree.
		/// </summary>
		public int Count
		{
			get
			{
				if (_walk == Walk.Deep)
				{
					return CountSubtree(_scope) - (_scope == _root ? 1 : 0);
				}
				int count = 0;
				foreach (var child in _scope.ChildProperties)
				{
					if (_walk == Walk.Sibling || child.Visible)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// The position past the end of this walk.
		/// </summary>
		public PropertyEnumerator RightBound
		{
			get { return new PropertyEnumerator(_walk, _scope, null, _root); }
		}

		/// <summary>
		/// Moves to the next row of the walk and returns this enumerator.
		/// </summary>
		public PropertyEnumerator MoveNext()
		{
			if (_current == null)
			{
				return this;
			}

			if (_walk == Walk.Deep)
			{
				if (_current.ChildProperties.Count > 0)
				{
					_current = _current.ChildProperties[0];
					return this;
				}
				var row = _current;
				while (row != _scope && row.ParentProperty != null)
				{
					var siblings = row.ParentProperty.ChildProperties;
					int index = siblings.IndexOf(row);
					if (index + 1 < siblings.Count)
					{
						_current = siblings[index + 1];
						return this;
					}
					row = row.ParentProperty;
				}
				_current = null;
				return this;
			}

			var level = _scope.ChildProperties;
			for (int i = level.IndexOf(_current) + 1; i < level.Count; i++)
			{
				if (_walk == Walk.Sibling || level[i].Visible)
				{
					_current = level[i];
					return this;
				}
			}
			_current = null;
			return this;
		}

		/// <summary>
		/// Moves to the row above and returns this enumerator; a root category moves past the end.
		/// </summary>
		public PropertyEnumerator MoveParent()
		{
			if (_current != null)
			{
				_current = _current.ParentProperty == _root ? null : _current.ParentProperty;
			}
			return this;
		}

		/// <summary>
		/// Walks this row and every row below it, depth first.
		/// </summary>
		public PropertyEnumerator GetDeepEnumerator()
		{
			return new PropertyEnumerator(Walk.Deep, _current ?? _root, _current, _root);
		}

		/// <summary>
		/// Walks the visible rows of this row's level, from this row.
		/// </summary>
		public PropertyEnumerator GetVisibleSiblingEnumerator()
		{
			var scope = _current == null ? _scope : _current.ParentProperty;
			return new PropertyEnumerator(Walk.VisibleSibling, scope, _current, _root);
		}

		private static int CountSubtree(Property row)
		{
			int count = 1;
			foreach (var child in row.ChildProperties)
			{
				count += CountSubtree(child);
			}
			return count;
		}

		public static bool operator ==(PropertyEnumerator left, PropertyEnumerator right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
			{
				return false;
			}
			return left._current == right._current;
		}

		public static bool operator !=(PropertyEnumerator left, PropertyEnumerator right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			return this == (obj as PropertyEnumerator);
		}

		public override int GetHashCode()
		{
			return _current == null ? 0 : _current.GetHashCode();
		}
	}
}
