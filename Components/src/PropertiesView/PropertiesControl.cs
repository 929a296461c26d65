/*
 * Shows the Property items of a bound PropertyStore in a property grid, grouped into root
 * categories by each property's Category, with a search box in the grid toolbar that hides rows
 * whose name and value don't contain the typed text. Bind subscribes to the store's collection,
 * mark and update events, and those handlers keep the grid rows in step by adding, removing,
 * renaming or moving them. Each Property and its grid row point to each other: the row's Tag holds
 * the Property, and the Property's PropertyEnumerator holds the row. Updates and removals rely on
 * that two-way link. When two properties in one category share a name, they are moved under a
 * subcategory of that name and shown as numbered children "1", "2", and so on. Optional checkboxes
 * map a row's enabled state onto its Property's check state.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Common.Resources;
using Components.PropertiesView.Model;
using VisualHint.SmartPropertyGrid;

using Property = Components.PropertiesView.Model.Property;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace Components.PropertiesView
{
	public class PropertiesControl : UserControl
	{
		//------------------------------------------------------------------------------------------

		private const string DEFAULT_COMMENT = "";
		/// <summary>
		/// Looked up once, when the type is first used; this is the root category that collects
		/// properties whose Category is null or empty.
		/// </summary>
		private static string DEFAULT_CATEGORY = ResourceService.GetString("ComponentsPropertiesViewComponentsPropertiesViewGeneralCategory");

		//------------------------------------------------------------------------------------------

		private readonly PropertyGrid _propertyGrid;

		/// <summary>
		/// Null until Bind is first called; SetSelection dereferences it without a check, so it
		/// must only be called after Bind.
		/// </summary>
		private PropertyStore PropertyStore { get; set; }

		private ToolStripTextBox _searchTextBox;
		//==========================================================================================
		private bool _checkBoxes;

		public PropertiesControl()
		{
			SetStyle(
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.OptimizedDoubleBuffer,
				true);

			AutoScroll = true;

			// The list holds a single image at index 0, which InitProperty assigns to the values
			// of properties flagged Deleted.
			var imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
			imageList.Images.Add(PropertiesViewResources.FS_Deleted);

			_propertyGrid = new PropertyGrid
			{
				Dock = DockStyle.Fill,

				LazyLoading = true,
				ToolbarVisibility = true,
				CommentsVisibility = true,

				BorderStyle = BorderStyle.None,
				ReadOnlyForeColor = SystemColors.WindowText,
				ReadOnlyVisual = PropertyGrid.ReadOnlyVisuals.Color,
				GridColor = Color.FromArgb(235, 240, 255),
				ImageList = imageList
			};
			// Keeps the selected row highlighted in the same colour when the grid loses focus.
			_propertyGrid.SelectedNotFocusedBackColor = _propertyGrid.SelectedBackColor;

			// Controler to filter properties
			var labelSearch = new ToolStripLabel(ResourceService.GetString("ClientDataDisplayListViewToolStripsFind"));
			_searchTextBox = new ToolStripTextBox("filter") { BorderStyle = BorderStyle.FixedSingle };
			_searchTextBox.TextChanged += OnFilterTextChange;
			
			// The toolbar's stock items are replaced by the search label and box, whose
			// TextChanged event drives UpdateFilter.
			_propertyGrid.Toolbar.Items.Clear();
			_propertyGrid.Toolbar.Items.Add(labelSearch);
			_propertyGrid.Toolbar.Items.Add(_searchTextBox);
			// Selecting a row that carries a Property calls that Property's CallOnClick.
			_propertyGrid.PropertySelected += OnSelectedObjectChanged;

			Controls.Add(_propertyGrid);
		}

		//==========================================================================================

		protected override void Dispose(bool disposing)
		{
			// Once bound, the store belongs to this control, so it is unhooked and disposed here
			// whether or not disposing is true.
			if (PropertyStore != null)
			{
				PropertyStore.Properties.CollectionChanged -= OnPropertiesCollectionChanged;
				PropertyStore.MarkProperty -= OnMarkProperty;
				PropertyStore.UpdateProperty -= OnUpdateProperty;
				PropertyStore.Dispose();
			}

			if (_searchTextBox != null)
			{
				_searchTextBox.TextChanged -= OnFilterTextChange;
			}

			base.Dispose(disposing);
		}

		//==========================================================================================

		public void Bind(PropertyStore propertyStore)
		{
			// The previous store is unhooked and disposed before the new one is attached, and the
			// grid is emptied so none of its rows remain. propertyStore must not be null, because
			// its Properties collection is used at once.
			if (PropertyStore != null)
			{
				PropertyStore.Properties.CollectionChanged -= OnPropertiesCollectionChanged;
				PropertyStore.MarkProperty -= OnMarkProperty;
				PropertyStore.UpdateProperty -= OnUpdateProperty;
				PropertyStore.Dispose();
				Clear();
			}

			PropertyStore = propertyStore;
			PropertyStore.Properties.CollectionChanged += OnPropertiesCollectionChanged;
			PropertyStore.MarkProperty += OnMarkProperty;
			PropertyStore.UpdateProperty += OnUpdateProperty;

			// Items already in the store are added here; any later changes arrive through
			// OnPropertiesCollectionChanged.
			foreach (Property property in PropertyStore.Properties)
			{
 				AddProperty(property);
			}
		}


		public void SetSelection(SelectionParams selectionParams)
		{
			// An index at or past the end of the list is ignored. A valid index selects the row
			// and also gives it focus.
			if (selectionParams.PropertyIndex < PropertyStore.Properties.Count)
			{
				var property = PropertyStore.Properties[selectionParams.PropertyIndex];
				_propertyGrid.SelectAndFocusProperty(property.PropertyEnumerator, true);
			}
		}

		//==========================================================================================

		private void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// For a Replace action, the new items are added first and the old items are removed
			// afterwards. A Reset action empties the grid but does not re-add any items.
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (Property property in e.NewItems)
				{
					AddProperty(property);
				}
			}

			if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (Property property in e.OldItems)
				{
					RemoveProperty(property);
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				Clear();
			}
		}

		private void OnMarkProperty(object sender, global::System.EventArgs e)
		{
			var property = sender as Property;
			if (property != null)
			{
				// Unlike SetSelection, this selects the row without focusing it.
				_propertyGrid.SelectProperty(property.PropertyEnumerator);
			}
		}

		private void OnUpdateProperty(object sender, global::System.EventArgs e)
		{
			var property = sender as Property;
			if (property != null)
			{
				PropertyEnumerator propEnum = property.PropertyEnumerator;
				if (propEnum == null)
				{
					return;
				}

				if (propEnum.Property != null)
				{
					// A parent at depth 0 is the root category, so this branch handles a plain row
					// whose name changed. If the new name already exists in the target category,
					// the row is removed and re-added so that both rows end up under a shared
					// subcategory. For example, renaming "Speed" to "Rate" beside an existing
					// "Rate" gives a "Rate" subcategory with rows "1" and "2". Otherwise the row
					// is renamed in place.
					if (propEnum.Parent.Depth == 0 && propEnum.Property.DisplayName != property.Name) // depth is for SubCategory elems
					{
						//If we want to change the display name of a category to a name which is already used by another one,
						//we have to do nothing (this category is already correctly displayed and updated)
						PropertyEnumerator destCategoryPropertyEnumerator = GetCategoryEnumerator(GetCategoryName(property));
						if (destCategoryPropertyEnumerator != null && GetPropertyEnumerator(destCategoryPropertyEnumerator, property.Name) != null)
						{
							RemoveProperty(property);
							AddProperty(property);
							return;
						}
						propEnum.Property.DisplayName = property.Name;
					}
					else if (propEnum.Parent.Property is SubCategory && propEnum.Parent.Property.DisplayName != property.Name)
					{
						RemoveProperty(property);
						AddProperty(property);
						return;
					}
				}

				if (propEnum.Property != null)
				{
					// Climbing to depth 0 reaches the root category, whose name is compared with
					// the Property's category to detect a category change.
					PropertyEnumerator parent = propEnum;
					while (parent.Depth > 0)
					{
						parent = parent.Parent;
					}

					if (parent.Property != null)
					{
						if (parent.Property.DisplayName != GetCategoryName(property))
						{
							RemoveProperty(property);
							AddProperty(property);
							return;
						}
					}
				}

				// No move was needed, so the grid and its children are only repainted to show the
				// changed value.
				_propertyGrid.Invalidate(true);
			}
		}

		private void OnFilterTextChange(object sender, EventArgs e)
		{
			var searchText = (ToolStripTextBox)sender;
			UpdateFilter(searchText.Text);
		}

		private static void OnSelectedObjectChanged(object sender, PropertySelectedEventArgs e)
		{
			// Category rows carry no Property in their Tag, so selecting them triggers nothing.
			if (e.PropertyEnum.Property != null)
			{
				var property = e.PropertyEnum.Property.Tag as Property;
				if (property != null)
				{
					property.CallOnClick();
				}
			}
		}

		//==========================================================================================

		private void UpdateFilter(string filter)
		{
			// The selection is remembered so that it can be restored if filtering drops it while
			// the row stays visible.
			var selectedPropertyEnumerator = _propertyGrid.SelectedPropertyEnumerator;

			_propertyGrid.BeginUpdate();

			PropertyEnumerator propertyEnumerator = _propertyGrid.FirstProperty;
			// Walks every row in grid order, with painting suspended between BeginUpdate and
			// EndUpdate. An empty filter matches every row, because IndexOf with an empty string
			// returns 0, so all rows are shown again.
			while (propertyEnumerator != propertyEnumerator.RightBound)
			{
				bool visible = propertyEnumerator.Property.DisplayName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
				// Category and subcategory rows match on their name only; ordinary rows may also
				// match on their displayed value.
				if (!visible && !(propertyEnumerator.Property is RootCategory) && !(propertyEnumerator.Property is SubCategory))
				{
					visible = propertyEnumerator.Property.Value.DisplayString.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
				}

				if (visible)
				{
					// A match walks up through all of its ancestors and shows any that are hidden.
					// A category hidden earlier in the walk because its own name didn't match
					// becomes visible again when one of its later children matches.
					PropertyEnumerator parent = propertyEnumerator.GetDeepEnumerator();
					while (parent != parent.RightBound)
					{
						if (!parent.Property.Visible)
						{
							_propertyGrid.ShowProperty(parent, true);
						}
						parent.MoveParent();
					}
				}
				else
				{
					_propertyGrid.ShowProperty(propertyEnumerator, false);
				}

				propertyEnumerator.MoveNext();
			}

			if (selectedPropertyEnumerator.Property != null &&
				selectedPropertyEnumerator.Property.Visible &&
				!selectedPropertyEnumerator.Property.Selected)
			{
				_propertyGrid.SelectProperty(selectedPropertyEnumerator);
			}

			_propertyGrid.EndUpdate();
		}

		/// <summary>
		/// A property with no category, null or empty, goes to the default category.
		/// </summary>
		private static string GetCategoryName(Property property)
		{
			return !string.IsNullOrEmpty(property.Category) ? property.Category : DEFAULT_CATEGORY;
		}

		/// <summary>
		/// The row goes into the property's root category, which is created first if it doesn't
		/// exist yet; AddValue then decides whether to add a plain row or a subcategory child.
		/// </summary>
		private void AddProperty(Property property)
		{
			PropertyEnumerator categoryEnumerator = GetOrCreateCategoryEnumerator(GetCategoryName(property));
			PropertyEnumerator enumerator = categoryEnumerator.GetVisibleSiblingEnumerator();

			AddValue(property, enumerator);
		}

		private void RemoveProperty(Property property)
		{
			PropertyEnumerator propEnum = property.PropertyEnumerator;
			if (propEnum != null)
			{
				PropertyEnumerator parent = propEnum.Parent;
				_propertyGrid.DeleteProperty(propEnum);

				// A parent deeper than 0 is a subcategory. While two or more children remain, they
				// are renamed "1", "2", and so on in order, so the numbering has no gaps. The loop
				// stops at the first child without a Property.
				if (parent.Depth > 0)
				{
					if (parent.Children.Count > 1)
					{
						PropertyEnumerator visibleChild = parent.Children;
						int i = 1;
						while (visibleChild != null)
						{
							if (visibleChild.Property == null)
							{
								return;
							}

							visibleChild.Property.DisplayName = i.ToString();
							visibleChild = visibleChild.MoveNext();
							i++;
						}
					}
					else if (parent.Children.Count == 1 && parent.Parent != null)
					{
						PropertyEnumerator child = parent.Children;
						if (child.Property != null && child.Property.Tag is Property)
						{
							property = (Property)child.Property.Tag;
							propEnum = _propertyGrid.InsertProperty(parent, 0, property.Name, property, "Value", property.Description);
							InitProperty(property, propEnum);
							_propertyGrid.DeleteProperty(parent);
						}
					}
				}
				else if (parent.Children.Count == 0)
				{
					// A root category left without children is removed along with its last
					// property.
					_propertyGrid.DeleteProperty(parent);
				}
			}
		}

		private PropertyEnumerator GetCategoryEnumerator(string category)
		{
			var rootEnumerator = _propertyGrid.FirstProperty;

			// Compares only top-level rows: after each step, rows deeper than 0 are skipped. The
			// search ends at the row with no Property, and null is returned when no RootCategory
			// has exactly that name, with case counting.
			while (rootEnumerator.Property != null)
			{
				if (rootEnumerator.Property is RootCategory && rootEnumerator.Property.DisplayName == category)
				{
					break;
				}
				rootEnumerator = rootEnumerator.MoveNext();
				while (rootEnumerator.Depth > 0)
				{
					rootEnumerator = rootEnumerator.MoveNext();
				}
			}

			return rootEnumerator.Property != null ? rootEnumerator : null;
		}

		private PropertyEnumerator GetOrCreateCategoryEnumerator(string category)
		{
			var enumerator = GetCategoryEnumerator(category);

			if (enumerator == null)
			{
				// New categories are appended with a checked state and an empty comment.
				enumerator = _propertyGrid.AppendRootCategory(0, category);
				SetPropertyEnumeratorState(enumerator, PropertyCheckBoxState.Checked);
				enumerator.Property.Comment = DEFAULT_COMMENT;
			}

			return enumerator;
		}

		private static PropertyEnumerator GetPropertyEnumerator(PropertyEnumerator categoryEnumerator, string property)
		{
			// Steps into the category's first child and compares only its direct children at depth
			// 1, skipping the numbered rows inside subcategories. The scan stops on leaving the
			// category (depth 0) or at the end. The result may be a plain row or a SubCategory,
			// matched by exact, case-sensitive name.
			var deepEnumerator = categoryEnumerator.GetDeepEnumerator().MoveNext();

			while (deepEnumerator.Property != null && deepEnumerator.Depth > 0)
			{
				if (deepEnumerator.Property.DisplayName == property)
				{
					break;
				}
				deepEnumerator = deepEnumerator.MoveNext();
				while (deepEnumerator.Depth > 1)
				{
					deepEnumerator = deepEnumerator.MoveNext();
				}
			}

			return deepEnumerator.Property != null && deepEnumerator.Depth > 0 ? deepEnumerator : null;
		}

		private void AddValue(Property property, PropertyEnumerator enumerator)
		{
			PropertyEnumerator propEnum = GetPropertyEnumerator(enumerator, property.Name);
			if (propEnum == null)
			{
				propEnum = _propertyGrid.AppendProperty(enumerator, 0, property.Name, property, "Value", property.Description);
			}
			else if (propEnum.Property is SubCategory)
			{
				// The name is already a subcategory, so the property becomes its next numbered
				// child: with two children present, it is named "3".
				propEnum = _propertyGrid.AppendProperty(propEnum, 0, (propEnum.Children.Count + 1).ToString(), property, "Value", property.Description);
			}
			else
			{
				// The name is held by a plain row. A subcategory of that name is inserted at the
				// row's position, the old row is deleted, and both properties are re-added
				// recursively. They now take the subcategory branch and become "1" and "2". The
				// method returns early because those calls already ran InitProperty.
				PropertyEnumerator existingEnum = propEnum;
				var existingProp = (Property)existingEnum.Property.Tag;
				PropertyEnumerator subCategory = _propertyGrid.InsertSubCategory(existingEnum, 0, property.Name);
				SetPropertyEnumeratorState(subCategory, PropertyCheckBoxState.Checked);
				_propertyGrid.DeleteProperty(existingEnum);

				AddValue(existingProp, enumerator);
				AddValue(property, enumerator);

				return;
			}

			InitProperty(property, propEnum);
		}

		private void InitProperty(Property property, PropertyEnumerator propertyEnumerator)
		{
			// Values are always read-only. The Tag and PropertyEnumerator assignments form the
			// two-way link that the update, removal and selection handlers depend on.
			propertyEnumerator.Property.Value.ReadOnly = true;
			propertyEnumerator.Property.Tag = property;

			property.PropertyEnumerator = propertyEnumerator;

			if ((property.Attributes & PropertyAttributes.Deleted) != 0)
			{
				propertyEnumerator.Property.Value.ImageSource = PropertyGrid.ImageSources.Embedded;
				propertyEnumerator.Property.Value.ImageIndex = 0;
			}

			if ((property.Attributes & PropertyAttributes.Disabled) != 0)
			{
				propertyEnumerator.Property.Value.ReadOnlyForeColor = Color.Gray;
			}

			SetPropertyEnumeratorState(propertyEnumerator, property.CheckState);
		}

		private void Clear()
		{
			_propertyGrid.Clear();
		}

		//==========================================================================================

		private void SetPropertyEnumeratorState(PropertyEnumerator propertyEnumerator, PropertyCheckBoxState checkBoxState)
		{
			// Check states are applied only while rows are being added, so CheckBoxes must be set
			// before Bind for them to take effect.
			if (!CheckBoxes)
			{
				return;
			}
			
			switch (checkBoxState)
			{
				// Only Checked and Unchecked change the row; any other state leaves it as it is.
				case PropertyCheckBoxState.Checked:
					_propertyGrid.SetManuallyDisabled(propertyEnumerator, true);
					_propertyGrid.EnableProperty(propertyEnumerator, true);
					break;
				case PropertyCheckBoxState.Unchecked:
					_propertyGrid.SetManuallyDisabled(propertyEnumerator, true);
					_propertyGrid.EnableProperty(propertyEnumerator, false);
					break;
			}
		}

		private static void OnPropertyEnabled(object sender, PropertyEnabledEventArgs e)
		{
			// When the user toggles a row's checkbox, the new enabled state is pushed back into
			// its Property. Category rows and Properties whose state is Disabled are skipped.
			var prop = e.PropertyEnum.Property.Tag as Property;
			if (prop != null && prop.CheckState != PropertyCheckBoxState.Disabled)
			{
				prop.UpdateCheckState(e.PropertyEnum.Property.Enabled ? PropertyCheckBoxState.Checked : PropertyCheckBoxState.Unchecked);
			}
		}

		//==========================================================================================

		public bool CheckBoxes
		{
			get
			{
				return _checkBoxes;
			}
			set
			{
				// The handler is attached or detached only when the value actually changes, so
				// setting true twice never subscribes twice.
				if (value && !_checkBoxes)
				{
					_propertyGrid.PropertyEnabled += OnPropertyEnabled;
					_checkBoxes = true;
				}
				else if (!value && _checkBoxes)
				{
					_propertyGrid.PropertyEnabled -= OnPropertyEnabled;
					_checkBoxes = false;
				}
			}
		}
	}
}
