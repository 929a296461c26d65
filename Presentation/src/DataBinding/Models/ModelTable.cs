/*
 * Shows an IModelCollection as a table with checkboxes and row indices, and keeps its rows in step
 * with the collection's change notifications. The constructor filters the model type's field
 * properties by the column layout from TableLayoutService, then builds columns, fills rows and
 * subscribes, in that order. The same filtered property list feeds CreateColumns and
 * ModelBinder.CreateRow, so each row's cells line up with the columns. Dispose removes the
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Text;
using Components.TableView.Model;
using Data.Models;
using Data.Store;
using Common.Services.Interfaces;
using Common.Services;
using Common.Resources;
using UserCategory = Data.Models.UserCategory;
using Utils = Utils.Helper;
using Layouts;
using Presentation.Services.TableLayout;

namespace Presentation.DataBinding.Models
{
	/// <summary>
	/// Represents table model and observable list. Creates columns and rows to visualize the collection of models.
	/// </summary>
	class ModelTable : Table
    {
        private readonly IModelCollection _modelCollection;
        private readonly List<PropertyInfo> _fieldProperties;

        public ModelTable(IModelCollection modelCollection)
        {
            // We dont show all the properties, 
            // we filter only properties with column layout (those names come from the service)
            CheckBoxes = true;
            Indecies = true;
            _modelCollection = modelCollection;
            var layout = TableLayoutService.AddLayout(_modelCollection.ModelType);

            if (layout != null)
            {
                // Keeps only properties whose name matches a layout column name. With no layout,
                // every field property becomes a column. The list must exist before CreateColumns
                // and AddRows run.
                _fieldProperties = new List<PropertyInfo>(Model.GetFieldProperties(modelCollection.ModelType)
                                            .Where(fp => (((ITableLayout)layout).Columns.Any(c => c.Name == fp.Name))));
            }
            else
                _fieldProperties = new List<PropertyInfo>(Model.GetFieldProperties(modelCollection.ModelType));
            CreateColumns();
            AddRows(modelCollection);
            // Rows already in the collection were added by AddRows above; from here on, changes
            // arrive only through OnModelCollectionChanged.
            _modelCollection.CollectionChanged += OnModelCollectionChanged;


            // The indexes must be in the same order as the Type add to the collection
            ImageList.Images.Add("FS_Intact", Properties.Resources.FS_Intact);
            ImageList.Images.Add("FS_Deleted", Properties.Resources.FS_Deleted);
            ImageList.Images.Add("FS_Unknown", Properties.Resources.FS_Unknown);

            ImageList.Images.Add("star_on", Properties.Resources.star_on);
            ImageList.Images.Add("star_off", Properties.Resources.star_off);
            ImageList.Images.Add("star_ron", Properties.Resources.star_ron);
 
            ImageList.Images.Add("star_16", Properties.Resources.star_yellow_16);
            ImageList.Images.Add("star_32", Properties.Resources.star_yellow_add_32);

        }

        public override void Dispose()
        {
            // Unsubscribing stops the collection from holding this table and pushing row changes
            // into it after disposal.
            _modelCollection.CollectionChanged -= OnModelCollectionChanged;
            base.Dispose();
        }

        public override IModelCollection GetCollection()
        {
            return _modelCollection;
        }

        private void CreateColumns()
        {
			
            // Three fixed columns take positions 0 to 2, then one column per filtered property,
            // then the editable note column last. For example, four properties give eight columns.
            Columns.Add(new Column("*") { ValueType = typeof(string), Type = ColumnType.Image, Width = 30, Position = 0 });
            Columns.Add(new Column(ResourceService.GetString("GlobalDel")) { ValueType = typeof(string), Type = ColumnType.Image, Width = 30, Position = 1 });
            Columns.Add(new Column(ColumnButton.Name) { ValueType = typeof(string), Width = 0, Type = ColumnType.Button, Position = 2 });
            foreach (var propertyInfo in _fieldProperties)
            {
                Columns.Add(new Column(propertyInfo.Name) { ValueType = typeof(string) });
            }
            Columns.Add(new Column(ResourceService.GetString("EntityBookmarkBookmarkNote")) { ValueType = typeof(string), Type = ColumnType.EditableText, Width = 150 });
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddRows(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // When as many models are removed as there are rows, every row is treated as
                    // removed. ClearRows then clears the table in one step instead of searching
                    // row by row for each model.
                    if (e.OldItems.Count == Rows.Count)
                    {
                        ClearRows(e.OldItems);
                    }
                    else
                    {
                        RemoveRows(e.OldItems);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
					// Reset rebuilds every row from the collection's current contents.
					Rows.Clear();
                    AddRows(_modelCollection);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as a remove followed by an add, so the new rows go to the
                    // end of the table rather than to the replaced positions.
                    RemoveRows(e.OldItems);
                    AddRows(e.NewItems);
                    break;
            }
        }

		private void ClearRows(IEnumerable models)
		{
			foreach (Model model in models)
			{
				foreach (ModelRow row in Rows)
				{
					if (row.Model == model)
					{
						row.Dispose();
					}
				}
			}
			// Clears every row, including any that matched none of the given models.
			Rows.Clear();
		}

		private void AddRows(IEnumerable models)
        {
            foreach (Model model in models)
            {
                Rows.Add(ModelBinder.CreateRow(model, _fieldProperties));
            }
        }

        private void RemoveRows(IEnumerable models)
        {
            foreach (Model model in models)
            {
                // i tracks the enumerated row's position so that RemoveAt can drop it.
                int i = 0;
                foreach (ModelRow row in Rows)
                {
                    if (row.Model == model)
                    {
						row.Dispose();
                        Rows.RemoveAt(i);
                        // Leaving the loop right after RemoveAt stops enumeration of the changed
                        // Rows collection. Only the first row bound to each model is removed, and
                        // a model with no row is skipped.
                        break;
                    }
                    i++;
                }
            }
        }
    }
}
