/*
 * A field view model for a multi-model field that holds one ModelVM, made by the shared factory,
 * for each model in the field. RefreshCollection rebuilds the whole list only when the counts
 * differ, disposing the old view models first. Selection lookup, Refresh and the translation flags
 * are passed on to the child view models.
 */
using System;
using System.Linq;
using Data.Fields;
using Data.Memory;
using Data.Models;
using WPFComponents.Utils;

namespace WPFComponents.ModelPresenter
{
    public class ModelsFieldVM : FieldsVM<ModelVM> 
    {
        public ModelsFieldVM(string name, IMultiModelField multiField) 
            : base(name, multiField)
        {
                      
        }

        protected override void RefreshCollection()
        {
            IMultiModelField underlyingCollection = (IMultiModelField)Instance;
            // Only counts are compared, so a change of members that keeps the same size keeps the
            // old wrappers.
            if (underlyingCollection.Count == Items.Count)
            {
                return;
            }

            foreach (var item in Items)
            {
                // Old wrappers are disposed before clearing, since every model then gets a fresh
                // wrapper.
                item.Dispose();
            }
            Items.Clear();
            foreach (var model in ((IMultiModelField)Instance).Items)
            {
                Items.Add(FactoryVM.ModelVMFactory.WrapModel(model));
            }
        }

        public override SelectedModelFieldVM GetSelectedField(string value, MemoryRange source)
        {
            SelectedModelFieldVM selected = null;
            // Returns the first child match in list order. It marks this field as the multi-field
            // owner, and marks the child as field owner unless the child already set one.
            foreach (var model in Items)
            {
                selected = model.GetSelected(value, source);
                if (selected != null)
                {
                    selected.MultiFieldOwner = this;
                    if (selected.FieldOwner  == null)
                    {
                        selected.FieldOwner = model;
                    }
                    return selected;
                }
            }

            return null;
        }

        #region overrides

        public override void Refresh()
        {
            base.Refresh();
            foreach (ModelVM model in Items)
            {
                model.Refresh();
            }
        }

        public override bool IsTranslated
        {
            // False for an empty list.
            get { return Items.Any(m => m.IsTranslated); }
        }

        public override bool IsCurrentlyTranslated
        {
            get { return Items.Any(m => m.IsCurrentlyTranslated); }
        }

        #endregion
    }
}
