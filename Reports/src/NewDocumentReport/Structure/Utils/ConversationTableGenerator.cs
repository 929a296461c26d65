/*
 * Produces a captioned table for a group of models of one type. A static map from model type to
 * table type is filled by scanning this assembly for IModelTable classes that carry
 * ModelTableAttribute. GenerateModel looks up the first item's type, creates the matching table,
 * and yields a caption, then the table, then any closing element. The instance fields hold the
 * current call's input for the helper iterators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Models;
using Data.Models.LocationModels;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Utils;
using Services.Logger;
using ViewModels;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Structure.Utils;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements.Collections;
using System.Reflection;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Structure.Utils {
    public class ConversationTableGenerator {
        /// <summary>
        /// Shared by all instances. Each construction rescans the assembly and overwrites entries,
        /// so a later class with the same model type replaces an earlier one.
        /// </summary>
        private static Dictionary<Type, Type> _modelTypesToModelTableType = new Dictionary<Type, Type>();
        
        private IEnumerable<Model> _items;
        private Type _type;
        private String _pluralName;
        private StructureDocumentReport _report;

        public ConversationTableGenerator() {
            LoadModelTypes();
        }

        private void LoadModelTypes() {
            var types = Assembly.GetExecutingAssembly().GetTypes().Where(t => typeof(IModelTable).IsAssignableFrom(t));

            foreach (var type in types) {
                var attrib = type.GetCustomAttributes(typeof(ModelTableAttribute), false).FirstOrDefault() as ModelTableAttribute;
                if (attrib != null) {
                    _modelTypesToModelTableType[attrib.ModelType] = type;
                }
            }
        }

        /// <summary>
        /// As an iterator, this method runs only when enumerated. Items are then read again for the
        /// count, the table and the closing element, so items must be a sequence that can be read
        /// more than once.
        /// </summary>
        public IEnumerable<IElement> GenerateModel(IEnumerable<Model> items, StructureDocumentReport report) {
            _items = items;
            // The first item decides the table for every item, matched by exact type. An empty
            // sequence fails here because FirstOrDefault gives null.
            _type = items.FirstOrDefault().GetType();
            _pluralName = ViewModelService.GetPluralName(_type);
            _report = report;

            var modelTable = GetModelTable();
            // If no table is registered for the type, the error is logged and nothing is yielded,
            // not even the caption.
            if (modelTable == null) {
                ServiceLog.Error("Failed to get table for {0}", _type.Name);
                yield break;
            }

            foreach (var item in GenerateModelHeader()) {
                yield return item;
            }

            foreach (var item in GenerateModelTable(modelTable, _pluralName)) {
                yield return item;
            }
        }

        private IEnumerable<IElement> GenerateModelHeader() {
            var count = _items.Count();
            var tableTitleId = PrepareTableId(_pluralName);
            // The caption id is the plural name lowercased with spaces turned into hyphens, so
            // "Call Logs" gives "call-logs".
            yield return new Caption(_pluralName, count, null, Caption.CaptionSize.Big, 0, false) { Id = tableTitleId, IsPageBreak = false };
        }

        private String PrepareTableId(String id) {
            return id.ToLower().Replace(" ", "-");
        }

        private IEnumerable<IElement> GenerateModelTable(IModelTable table, String title) {
            var gen = new Generators.Tables.Table<Model>(table.GetColumns(title).ToArray());
            yield return gen.Generate(_items, true);

            var tableEnd = table.GetAfterTableElement(_items);
            if (tableEnd != null) {
                yield return tableEnd;
            }
        }

        private IModelTable GetModelTable() {
            Type value;
            if (!_modelTypesToModelTableType.TryGetValue(_type, out value)) {
                return null;
            }
            // The table class needs a public parameterless constructor, and it receives the report
            // before any of its methods are used.
            var obj = (IModelTable)Activator.CreateInstance(value);
            obj.Report = _report;
            return obj;
        }
    }
}
