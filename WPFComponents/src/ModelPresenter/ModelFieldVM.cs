/*
 * Presents a field that holds a single model by wrapping the field's value in a model view model
 * and delegating to it. The wrapped view model is created and loaded at construction and released
 * on dispose. Selection, emptiness, translation state, refresh and selection lookup all forward to
 * it. After disposal ModelVM is null: IsSelected then reads false, the setter and Refresh do
 * nothing, and GetSelectedField returns null.
 */
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using WPFComponents.ModelPresenter.FactoryVM;

namespace WPFComponents.ModelPresenter
{
    public class ModelFieldVM : FieldVM
    {
        public ModelFieldVM(string name, ISingleModelField field)
            : base(name, field)
        {
            // WrapModel picks the view model class from the runtime type of the field's value.
            // Load runs right away, so the nested model is ready as soon as the field view exists.
            ModelVM = ModelVMFactory.WrapModel(field.Value);
            ModelVM.Load();
        }

        public override bool IsEmpty
        {
            get { return ModelVM.IsEmpty; }
        }

        public override bool IsSelected
        {
            get
            {
                return ModelVM != null && ModelVM.IsSelected;
            }
            set
            {
                if (ModelVM != null)
                {
                    ModelVM.IsSelected = value;
                }
            }
        }

        public override object InstanceValue
        {
            get
            {
                // Instance is the field given to the constructor; anything that is not an
                // ISingleModelField gives null.
                var singleModelField = Instance as ISingleModelField;
                if (singleModelField != null)
                {
                    return ((ISingleModelField)Instance).Value;
                }
                return null;
            }
        }

        public ModelVM ModelVM
        {
            get;
            private set;
        }

        public override void Refresh()
        {
            base.Refresh();
            if (ModelVM != null)
                ModelVM.Refresh();
        }

        public override SelectedModelFieldVM GetSelectedField(string value, MemoryRange source)
        {
            if (ModelVM != null)
                return ModelVM.GetSelected(value, source);
            return null;
        }

        public override void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls return early instead of disposing the
            // wrapped view model twice.
            if (IsDisposed)
                return;

            base.Dispose(disposing);
            if (disposing)
            {
                if (ModelVM != null)
                {
                    ModelVM.Dispose();
                    // Clearing the reference is what the null checks in IsSelected, Refresh and
                    // GetSelectedField rely on.
                    ModelVM = null;
                }
            }
        }

        public override bool IsTranslated
        {
            get { return ModelVM.IsTranslated; }
        }

        public override bool IsCurrentlyTranslated
        {
            get { return ModelVM.IsCurrentlyTranslated; }
        }
    }
}
