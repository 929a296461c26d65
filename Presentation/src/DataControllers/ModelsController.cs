using System;
using System.Windows.Forms;
using Logic;
using WPFComponents.WPFGrid;
using DataFilesConfig;
using Presentation.DataControllers.DataContainers;
using Presentation.HelperClasses;
using System.Collections;
using System.Collections.Generic;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Data.Store;
using Presentation.DataBinding.Models;
using Data.Fields;
using Infrastructure;
using Data.Memory;
using Data.Models;
using Data.Files;
using Logic.ViewController;

namespace Presentation.DataControllers
{
    /// <summary>
    /// Supplies lazily built view content (a data table or memory-range highlights) for model
    /// lists, single models and single fields.
    /// </summary>
    internal static class ModelsController
    {
        public static IEnumerable<IDataContent> GetDataContents(IModelCollection models, DisplayMethod displayMethod)
        {
            return GetDataContents((IList)models, models.ModelType, models.DataStore.ProjectState.Guid, displayMethod);
        }
        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated, and the table or
        /// highlights are built only when each content's function is invoked.
        /// </summary>
        public static IEnumerable<IDataContent> GetDataContents(IList models, Type modelType, Guid projectId, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Grid)
            {
                Func<ITableData> func = () => ModelBinder.BindTable(models, modelType, projectId);
                yield return new LazyLoadDataContent<ITableData>("WPFTable", func, models);
            }

			// Highlight content is produced only while MemoryRange.PrepareForHighlights is set;
			// otherwise this display method yields nothing.
			if (displayMethod == DisplayMethod.SpecialGraph && Data.Memory.MemoryRange.PrepareForHighlights)
			{
				Func<Highlights> highlightResolveFunction = () => new Highlights(GetModelCollectionHighlights(models));
				yield return new LazyLoadDataContent<Highlights>("Highlights", highlightResolveFunction, null);
			}
        }
        public static IEnumerable<IDataContent> GetDataContents(Data.Models.Model model, DisplayMethod displayMethod)
        {
			if (displayMethod == DisplayMethod.SpecialGraph && Data.Memory.MemoryRange.PrepareForHighlights)
			{
				Func<Highlights> highlightResolveFunction = () => new Highlights(GetModelHighlights(model));
				yield return new LazyLoadDataContent<Highlights>("Highlights", highlightResolveFunction, null);
			}
        }

        public static IEnumerable<IDataContent> GetDataContents(IField field, int multiValueIndex, DisplayMethod displayMethod)
        {
			if (displayMethod == DisplayMethod.SpecialGraph && Data.Memory.MemoryRange.PrepareForHighlights)
			{
				Func<Highlights> highlightResolveFunction = () => new Highlights(GetFieldHighlights(field, multiValueIndex));
				yield return new LazyLoadDataContent<Highlights>("Highlights", highlightResolveFunction, null);
			}
        }

        /// <summary>
        /// The type checks are not exclusive, so a field that matches several of these types yields
        /// highlights from every matching branch. A negative multiValueIndex selects all items.
        /// </summary>
        private static IEnumerable<Highlight> GetFieldHighlights(IField field, int multiValueIndex)
        {
            var singleField = field as ISingleField;
            if(singleField!=null)
                foreach (var item in Highlights.FromMemoryRange(singleField.Source))
                    yield return item;

            var dataField = field as DataField;
            if (dataField != null)
                foreach (var item in Highlights.FromMemoryRange(dataField.Source))
                    yield return item;

            var singleModelField = field as ISingleModelField;
            if (singleModelField != null)
            {
                Model subModel = singleModelField.Value;
                if (subModel != null)
                    foreach (var item in GetModelHighlights(subModel))
                        yield return item;
            }

            var nodeField = field as NodeField;
            if (nodeField != null)
            {
                // The node field's source is highlighted only when the field holds a node.
                Node node = nodeField.Value;
                if (node != null)
                    foreach (var item in Highlights.FromMemoryRange(nodeField.Source))
                        yield return item;
            }
            
            var multiField = field as IMultiField;
            if (multiField != null)
            {
                int i = 0;
                foreach (var item in multiField.Items)
                {
                    
                    // Short-circuiting means i advances only for a non-negative index; with a
                    // negative index every item is yielded.
                    if (multiValueIndex < 0 || i++ == multiValueIndex)
                        foreach (var sourceHighlight in Highlights.FromMemoryRange(item.Source))                        
                            yield return sourceHighlight;
                }
            }

            var multiModelField = field as IMultiModelField;
            if (multiModelField != null)
            {
                int i = 0;
                foreach (var item in multiModelField.Items)
                {
                    // Null items are skipped before counting, so multiValueIndex refers to the
                    // position among non-null items.
                    if (item != null)
                    {
                        if (multiValueIndex < 0 || i++ == multiValueIndex)
                            foreach (var subModelHighlight in GetModelHighlights(item))
                                yield return subModelHighlight;
                    }
                }
            }
        }

        /// <summary>
        /// Every element must be a Model; the foreach casts each one and throws on any other type.
        /// </summary>
        public static IEnumerable<Highlight> GetModelCollectionHighlights(IList models)
        {
            foreach (Model model in models)
                foreach (var highlight in GetModelHighlights(model))
                    yield return highlight;
        }

        /// <summary>
        /// Passing -1 includes every item of each multi-valued field.
        /// </summary>
        private static IEnumerable<Highlight> GetModelHighlights(Model model)
        {
            foreach (var pair in model.GetFields())
                foreach (var highlight in GetFieldHighlights(pair.Value, -1))
                    yield return highlight;
        }
    }
}
