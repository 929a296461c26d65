/*
 * Builds display contents for model collections, single models and fields, chosen by the display
 * method. Full display of a collection yields one lazily bound table content, named "Map" for
 * Location models and "WPFTable" otherwise. Tooltip display yields a highlights content, but only
 * while MemoryRange.PrepareForHighlights is set. Highlights are gathered recursively: a collection
 * walks its models, a model walks its fields, and a field either yields highlights from its
 * memory-range sources or descends into the models it references. Every producer is an iterator or
 * a factory lambda, so no work is done until the result is enumerated or invoked.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using WPFComponents.DataBinding.Models;
using WPFComponents.WPFGrid;
using WPFComponents.DataControllers.DataContainers;
using Infrastructure;
using Logic.DataContent;
using Data.Fields;
using Data.Memory;
using Infrastructure.Interfaces.Data;
using Data.Models;
using Data.Models.LocationModels;

namespace WPFComponents.DataControllers
{
    internal static class ModelsController
    {
        public static IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(
            Data.Store.IModelCollection models, 
            DisplayMethod displayMethod)
        {
            // Delegates with the collection's own model type and the project guid taken from its
            // data store's project state.
            return GetDataContents(
                models,
                models.ModelType,
                models.DataStore.ProjectState.Guid,
                displayMethod);
        }

        public static IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(
            IList models,
            Type modelType,
            Guid projectId,
            DisplayMethod displayMethod)
        {
            // The Full and Tooltip branches are independent checks, so any other display method,
            // or Tooltip with the highlight flag off, yields an empty sequence.
            if (displayMethod == DisplayMethod.Full)
            {
                if (modelType == typeof(Location))
                {
                    // The model list is also handed to the content alongside the binding lambda,
                    // so the binding itself runs only when that lambda is invoked.
                    yield return new LazyLoadDataContent<ITableData>("Map", () => ModelBinder.BindLocationsTable(models as IList<Location>, modelType.Name, projectId), models);
                }
                else
                {
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => ModelBinder.BindTable(models, modelType, projectId), models);
                }
            }
            // The flag is read when the sequence is enumerated, not when this method is called,
            // because the method is an iterator.
            if (displayMethod == DisplayMethod.Tooltip && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(GetModelCollectionHighlights(models)));
            }
            
        }

        public static IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(
            Model model, 
            DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Tooltip && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(GetModelHighlights(model)));
            }
        }

        public static IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(
            IField field,
            int multiValueIndex,
            DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Tooltip && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(GetFieldHighlights(field, multiValueIndex)));
            }
        }

        /// <summary>
        /// The type tests are separate ifs rather than else-ifs, so a field matching several of
        /// them contributes highlights from every matching branch. A negative multiValueIndex
        /// selects all items of multi-valued fields.
        /// </summary>
        private static IEnumerable<Highlight> GetFieldHighlights(IField field, int multiValueIndex)
        {
            if (field is ISingleField)
            {
                ISingleField singleField = (ISingleField)field;
                foreach (var highlight in Highlights.FromMemoryRange(singleField.Source))
                {
                    yield return highlight;
                }
            }
            if (field is DataField)
            {
                var dataField = (DataField)field;
                foreach (var highlight in Highlights.FromMemoryRange(dataField.Source))
                {
                    yield return highlight;
                }
            }
            if (field is ISingleModelField)
            {
                var singleModelField = (ISingleModelField)field;
                var model = singleModelField.Value;
                if (model != null)
                {
                    foreach (var highlight in GetModelHighlights(model))
                    {
                        yield return highlight;
                    }
                }
            }
            if (field is NodeField)
            {
                var nodeField = (NodeField)field;
                var node = nodeField.Value;
                // Only the field's own Source is highlighted here; a null node value suppresses it
                // even if a source exists.
                if (node != null)
                {
                    foreach (var highlight in Highlights.FromMemoryRange(nodeField.Source))
                    {
                        yield return highlight;
                    }
                }
            }

            if (field is IMultiField)
            {
                var multiField = (IMultiField)field;
                int multiIndex = 0;
                foreach (var sourceValuePair in multiField.Items)
                {
                    // The counter advances only when an index is given, thanks to
                    // short-circuiting. For index 1: item 0 is skipped (counter 0 becomes 1), item
                    // 1 passes (1 equals 1), item 2 is skipped.
                    if (multiValueIndex >= 0 && multiIndex++ != multiValueIndex)
                    {
                        continue;
                    }

                    foreach (var highlight in Highlights.FromMemoryRange(sourceValuePair.Source))
                    {
                        yield return highlight;
                    }
                }
            }

            if (field is IMultiModelField)
            {
                var multiField = (IMultiModelField)field;
                int multiIndex = 0;
                foreach (var model in multiField.Items)
                {
                    // Null models are dropped before the counter advances, so the index counts
                    // only non-null models; with items [null, A, B] and index 1, B is selected.
                    if (model == null)
                    {
                        continue;
                    }
                    
                    if (multiValueIndex >= 0 && multiIndex++ != multiValueIndex)
                    {
                        continue;
                    }

                    foreach (var highlight in GetModelHighlights(model))
                    {
                        yield return highlight;
                    }
                }
            }
        }

        public static IEnumerable<Highlight> GetModelCollectionHighlights(IList models)
        {
            // The loop variable's explicit type casts each element to Model during enumeration, so
            // elements of another type throw there.
            foreach (Model model in models)
            {
                foreach (var highlight in GetModelHighlights(model))
                {
                    yield return highlight;
                }
            }
        }

        /// <summary>
        /// Passes -1 for every field so all items of multi-valued fields are included; referenced
        /// models are walked through their own fields in turn.
        /// </summary>
        private static IEnumerable<Highlight> GetModelHighlights(Model model)
        {
            foreach (var field in model.GetFields())
            {
                foreach (var highlight in GetFieldHighlights(field.Value, -1))
                {
                    yield return highlight;
                }
            }
        }
    }
}
