/*
 * Turns one report item into a table Row and, when translations are requested, pairs each cell
 * with its translated text. GetRow asks each column for the original content. GetTranslationModel
 * builds a field-less copy of the item, and FillClonedModel fills that copy recursively, taking
 * translated text where TranslationService has it and the original value everywhere else. While
 * filling, it collects every field that received a translation. A cell is shown in paired form
 * only when the elements built from the copy reference one of those collected fields; all other
 * cells stay as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Services;
using Services.Logger;
using Services.Translation;

namespace Reports.NewDocumentReport.Generators.Tables
{
    internal static class TableHelper
    {
        /// <summary>
        /// Logs and returns null when any column or translation lookup throws, and Table then skips
        /// the row.
        /// </summary>
        public static Row GetRow(object item, bool includeTranslations, ITableColumn[] columns)
        {
            try
            {
                if (!includeTranslations)
                {
                    // Without translations each column contributes exactly one element, in column
                    // order.
                    return new Row(columns.Select(c => c.GetContent(item)));
                }

                var translatedFields = new HashSet<IField>();
                // Filled as a side effect with every field of the copy, at any nesting depth, that
                // received translated text.
                var translatedModel = GetTranslationModel(item, translatedFields);
                var result = new List<IElement>();
                foreach (var column in columns)
                {
                    var untranslatedElement = column.GetContent(item);
                    // A null copy means the item is not identifiable, has no translation, or is
                    // not a Model, so every cell keeps its original content.
                    if (translatedModel == null)
                    {
                        result.Add(untranslatedElement);
                        continue;
                    }

                    // Counter columns are never paired with a translation.
                    if (column is Columns.CounterColumn)
                    {
                        result.Add(untranslatedElement);
                        continue;
                    }

                    // The same column is evaluated a second time, against the translated copy, to
                    // find out which fields the cell draws on.
                    var translatedElement = column.GetContent(translatedModel);
                    var relatedFields = translatedElement.GetAllRelatedFields();
                    // Only cells that read at least one translated field get the combined form:
                    // the original content, a blank spacer, a localized caption styled as a title,
                    // and then the translated content.
                    if (relatedFields.Intersect(translatedFields).Any())
                    {
                        var elements = new Elements.Collections.Stack
                                       {
                                           untranslatedElement,
                                           new Elements.Strings.StringElement(" "),
                                           new Elements.Strings.WordSimpleElements.PairStringElement(Common.Resources.ResourceService.GetString("ReportTranslationPartHeader_D"), string.Empty) { CaptionAsTitle = true},
                                           translatedElement,
                                       };
                        result.Add(elements);
                        continue;
                    }

                    result.Add(untranslatedElement);
                }

                translatedFields.Clear();
                return new Row(result);
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Returns a translated copy of item, or null when the item does not implement
        /// IIdentifiable, its Id has no translation, or it is not a Model.
        /// </summary>
        public static Model GetTranslationModel(object item, HashSet<IField> translatedFields)
        {
            var itemAsIdentifiable = item as IIdentifiable;
            if (itemAsIdentifiable == null)
            {
                return null;
            }

            if (!TranslationService.IsTranslated(itemAsIdentifiable.Id))
            {
                return null;
            }

            var itemAsModel = item as Model;
            if (itemAsModel != null)
            {
                var clonedModel = itemAsModel.CloneWithoutFields();
                FillClonedModel(clonedModel, itemAsModel, translatedFields);
                return clonedModel;
            }

            return null;
        }

        /// <summary>
        /// Walks the copy's fields, fills each one from the original model by name and recurses
        /// into nested models. Returns true when this model or any nested one received at least one
        /// translated value.
        /// </summary>
        private static bool FillClonedModel(Model clonedModel, Model model, HashSet<IField> translatedFields)
        {
            var containsTranslatedFields = false;
            foreach (var pair in clonedModel.GetFields())
            {
                if (pair.Value is ISingleField)
                {
                    // Translations are keyed by the owning model's Id and the field name.
                    var translatedData = TranslationService.GetTranslationData(pair.Value.Owner.Id, pair.Key);
                    object translatedValue;
                    if (translatedData == null)
                    {
                        translatedValue = ((ISingleField)(model.GetFieldByName(pair.Key))).Value;
                    }
                    else
                    {
                        containsTranslatedFields = true;
                        translatedValue = translatedData.TranslatedText;
                    }

                    // A null value, whether from a translation or from the original, leaves the
                    // copy's field unset.
                    if (translatedValue != null)
                    {
                        // The value is written by reflection on Field<> closed over the field's
                        // declared type, so the translated text has to fit that type.
                        typeof(Field<>).MakeGenericType(new[] { pair.Value.Type }).GetProperty("Value").SetValue(pair.Value, translatedValue, null);
                    }

                    if (translatedData != null)
                    {
                        translatedFields.Add(pair.Value);
                    }
                }
                else if (pair.Value is IMultiField)
                {
                    var multiField = (IMultiField)model.GetFieldByName(pair.Key);
                    if (multiField.HasContent)
                    {
                        var i = 1;
                        foreach (var sourceValuePair in multiField.Items)
                        {
                            var list = (System.Collections.IList)pair.Value;
                            // Each list item has its own key, made from the field name and a
                            // one-based index: the first item uses index 1 and the third uses 3.
                            var translatedData = TranslationService.GetTranslationData(pair.Value.Owner.Id, TranslationService.GenerateOneBasedIndexedName(pair.Key, i));
                            ISourceValuePair valuePair;
                            if (translatedData == null)
                            {
                                valuePair = sourceValuePair;
                            }
                            else
                            {
                                containsTranslatedFields = true;
                                // A translated item keeps the source of the original item; items
                                // without a translation are reused as they are.
                                valuePair = new SourceValuePair<string>(translatedData.TranslatedText, sourceValuePair.Source);
                                translatedFields.Add(pair.Value);
                            }

                            list.Add(valuePair);
                            i++;
                        }
                    }
                }
                else if (pair.Value is ISingleModelField)
                {
                    var submodel = ((ISingleModelField)model.GetFieldByName(pair.Key)).Value;

                    if (submodel != null)
                    {
                        var singleValueField = (ISingleModelField)pair.Value;
                        // The nested model is cloned the same way and attached to the copy before
                        // it is filled, so the copy never points at the original submodel.
                        var clonedSubmodel = submodel.CloneWithoutFields();
                        typeof(SingleModelField<>).MakeGenericType(new[] { clonedSubmodel.GetType() }).GetProperty("Value").SetValue(singleValueField, clonedSubmodel, null);
                        containsTranslatedFields |= FillClonedModel(clonedSubmodel, submodel, translatedFields);
                        if (containsTranslatedFields)
                        {
                            translatedFields.Add(pair.Value);
                        }
                    }
                }
                else if (pair.Value is IMultiModelField)
                {
                    var multiValueField = (IMultiModelField)model.GetFieldByName(pair.Key);
                    if (multiValueField.HasContent)
                    {
                        var items = (System.Collections.IList)pair.Value;
                        foreach (var submodel in multiValueField.Items)
                        {
                            var clonedSubmodel = submodel.CloneWithoutFields();
                            items.Add(clonedSubmodel);
                            // Each nested copy is appended in the original order and then filled
                            // recursively, and its result feeds the same flag.
                            containsTranslatedFields |= FillClonedModel(clonedSubmodel, submodel, translatedFields);
                            if (containsTranslatedFields)
                            {
                                translatedFields.Add(pair.Value);
                            }
                        }
                    }
                }
            }

            return containsTranslatedFields;
        }
    }
}
