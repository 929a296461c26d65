/*
 * Represents one category value of a model collection as a tree node. It wraps the source in a
 * CategorizedModelCollection filtered by field name, value and field-name chain. It keeps the
 * caption "Category (count)" current when the source collection changes, and when any model
 * changes a property named in the chain. Chain property changes also raise OnCategoryChanged and
 * NotifyParent so listeners can react. PropertyChanged handlers follow models as they enter and
 * leave the source collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ProjectTree
{
	public class ProjectCategorizedModel : ProjectNode
	{
		public event Action OnCategoryChanged;//used when this node is used as a field indicator which we need to update

        public event Action NotifyParent;//notifies parent when this node has a status change

		/// <summary>
		/// value must be non-null because its ToString becomes the category. Every item in the
		/// source must be a Data.Models.Model, or the foreach cast throws.
		/// </summary>
		internal ProjectCategorizedModel(IModelCollection collection, ProjectNodeType nodeType, string fieldName, List<string> fieldNamesChain, object value) : base(nodeType, string.Empty)
		{
            Collection = new CategorizedModelCollection(collection, fieldName, value, fieldNamesChain);
            Category = value.ToString();
            SetText();
			collection.CollectionChanged += OnCollectionChanged;

			_id = Guid.NewGuid();

		    // Models present now get a handler here. Added ones get it and removed ones lose it in OnCollectionChanged.
		    foreach (Data.Models.Model item in collection)
		        item.PropertyChanged += ModelPropertyChanged;
		}

        public void OnChildNotification()
        {
            SetText();
            this.OnNameChange();
        }

		/// <summary>
		/// The count comes from the filtered Collection, not the source: 3 matching models out of
		/// 10 gives "Category (3)". Non-model items are skipped by the `as` casts.
		/// </summary>
		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
            Text = string.Format("{0} ({1})", Category, Collection.Count);
			OnNameChange();

		    if (e.OldItems != null)
		        foreach (var item in e.OldItems)
		        {
		            var m = item as Data.Models.Model;
		            if (m != null) m.PropertyChanged -= ModelPropertyChanged;
		        }

		    if (e.NewItems != null)
		        foreach (var item in e.NewItems)
		        {
		            var m = item as Data.Models.Model;
		            if (m != null) m.PropertyChanged += ModelPropertyChanged;
		        }
		}

        /// <summary>
        /// Only properties in the field chain can move a model into or out of this category, so
        /// other property changes leave the caption and events alone.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Collection.FieldNamesChain.Contains(e.PropertyName))
            {
                Text = string.Format("{0} ({1})", Category, Collection.Count);
                OnNameChange();
                if (OnCategoryChanged != null)
                    OnCategoryChanged();
                if (NotifyParent != null)
                    NotifyParent();
            }
        }

        /// <summary>
        /// The trailing U+200F right-to-left mark is appended after the count.
        /// </summary>
        public void SetText()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0} ({1})", Category, Collection.Count);
            sb.Append('\u200F');//unicode character ‏‎ indicates that the text is right to left
            Text = sb.ToString();   
        }

		public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
		{
			return ModelsController.GetDataContents(Collection, displayMethod);
		}

		/// <summary>
		/// A category with no matching models cannot be opened.
		/// </summary>
		internal override bool CanOpen
		{
			get { return Collection.Count > 0; }
		}

		public CategorizedModelCollection Collection { get; private set; }
		public string Category { get; private set; }
        public string GroupName { get; set; }
        public override Guid Guid { get { return _id; } }
		private readonly Guid _id;
	}
}
