/*
 * Shows a field that holds several values as a list of child field views, one per value. Each
 * child is named from the field's name with a one-based index. Refresh first rebuilds the child
 * list if the underlying values changed, then refreshes this view and every child. Selection
 * lookup, translation state, original language and the combined values all come from the children.
 * The original and instance values are joined with newline separators.
 */
using System.Globalization;
using System.Linq;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Services.Translation;
using WPFComponents.ModelPresenter.FactoryVM;

namespace WPFComponents.ModelPresenter
{
    public class MultiFieldVM : FieldsVM<FieldVM>
    {
        public MultiFieldVM(string name, IMultiField multiField)
            : base(name, multiField)
        {
        }

        protected override void RefreshCollection()
        {
            var multiField = (IMultiField)Instance;
            // The collection is rebuilt when the count or any of the values differs.
            if (multiField.Count == Items.Count
                && multiField.Items.Zip(Items, (p, i) => object.Equals(p.Value, i.OriginalValue)).All(e => e))
            {
                return;
            }
            // Each value is wrapped in a new Field with the same owner, keeping its source range,
            // so a child can be searched and selected like any single field. For example, two
            // values give children whose names are built from Name with indices 1 and 2.
            Items.Clear();
            int index = 1;
            foreach (var pair in ((IMultiField)Instance).Items)
            {
                Field<object> f = new Field<object>(Instance.Owner);
                f.Init(pair.Value, pair.Source);
                FieldVM vm = new FieldVM(TranslationService.GenerateOneBasedIndexedName(Name, index++), f);
                Items.Add(vm);
            }
        }

        public override SelectedModelFieldVM GetSelectedField(string value, MemoryRange source)
        {
            // Children are searched in order and the first match wins. The match is tagged with
            // this view so it can be traced back to the multi-value field.
            foreach (var item in Items)
            {
                var selected = item.GetSelectedField(value, source);
                if (selected != null)
                {
                    selected.MultiFieldOwner = this;
                    return selected;
                }
            }
            return null;
        }

        public override bool IsTranslated
        {
            get { return Items.Any(f => f.IsTranslated); }
        }

        public override bool IsCurrentlyTranslated
        {
            get { return Items.Any(f => f.IsCurrentlyTranslated); }
        }

        public override CultureInfo OriginalLanguage
        {
            get
            {
                // With no children there is no language to report. Otherwise the first child's
                // language is used for the whole field.
                if (Items.Count == 0)
                {
                    return null;
                }
                return Items[0].OriginalLanguage;
            }
        }

        public override object OriginalValue
        {
            get { return string.Join("\n", Items.Select(i => i.OriginalValue)); }
        }

        public override object InstanceValue
        {
            get { return string.Join("\n", Items.Select(i => i.InstanceValue)); }
        }

        public override void Refresh()
        {
            // The rebuild comes first so that newly created children are refreshed along with the
            // ones that were kept.
            RefreshCollection();
            base.Refresh();
            foreach (var item in Items)
            {
                item.Refresh();
            }
        }
    }
}
