/*
 * Shows a multi-value field as one string cell by joining its non-null item values with a
 * separator, which defaults to ", ". When translation is requested, Value appends a localized
 * header and all the items again. Each translated item replaces its original, looked up under the
 * field name with a 1-based item index.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Services.Translation;

namespace Reports.NewExcelReport.Infra
{
    [DebuggerDisplay("Value={Value}")]
    public class MultiFieldCellValue : BaseCellValue
    {
        public override CellType CellType
        {
            get { return CellType.String; }
        }

        public MultiFieldCellValue(IMultiField field, string separator)
        {
            _separator = separator;
            _field = field;
            // A field without content gets an empty value, and no join takes place.
            if (!field.HasContent)
            {
                _value = string.Empty;
                return;
            }

            // Null items are dropped here, so the items "a", null, "b" give "a, b".
            string[] items = field.Items.Where(i => i.Value != null).Select(p => p.Value.ToString()).ToArray();
            _value = string.Join(separator, items);
        }

        public MultiFieldCellValue(IMultiField field) : this(field, ", ")
        {
        }

        public override object Value
        {
            get
            {
                var val = string.Empty;
                if (base.Value != null)
                    val = base.Value.ToString();

                if (IncludeTranslation && val != string.Empty)
                {
                    // Unlike the constructor, this keeps one slot per item and turns nulls into
                    // empty strings, so slot positions match the 1-based translation names; for
                    // "a", null, "b" the lookups use indices 1 to 3.
                    string[] vals = _field.Items.Select(p => p.Value == null ? string.Empty : p.Value.ToString()).ToArray();
                   
                    var itemTranslationData = TranslationService.GetItemTranslationData(_field.Owner.Id);
                    int counter = 1;
                    // When the owner has no item translation data, nothing is appended. An empty
                    // base text already skips the whole section.
                    if (null != itemTranslationData)
                    {
                        foreach (var item in _field.Items)
                        {
                            // counter is post-incremented inside the name, so after the call it is
                            // one past the item's index and counter - 2 is the zero-based slot;
                            // the first item uses name index 1 and writes vals[0].
                            var trData = TranslationService.GetTranslationData(_field.Owner.Id,
                                TranslationService.GenerateOneBasedIndexedName(_field.Owner.GetFieldName(_field),
                                    counter++));
                            if (null != trData)
                            {
                                if (trData.IsTranslated)
                                    vals[counter - 2] = trData.TranslatedText;
                            }
                        }
                        
                        val += string.Format("\n\n{0}:\n{1}", ResourceService.GetString("ReportTranslationPartHeader_D"),
                            string.Join(_separator, vals));
                    }
                }
                return val;
            }
        }

        public List<CellRichTextStyle> TextStyles { get; set; }
        

        private readonly IMultiField _field;
        private readonly string _separator;
    }
}
