/*
 * Yields the lazily loaded contents for device information or a single metadata field, depending
 * on the display method. Each overload is an iterator yielding at most one LazyLoadDataContent
 * that holds a factory delegate. The Highlights content is built from each field's Source memory
 * range.
 */
using System;
using System.Collections.Generic;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.DataBinding.DataFiles;
using Presentation.DataBinding.DataFiles.Model;
using Presentation.DataBinding.DeviceInfo;
using Data.Core.DataFile;
using Presentation.DataControllers.DataContainers;

namespace Presentation.DataControllers
{
    internal static class DeviceInfoController
    {
        /// <summary>
        /// As an iterator, the display method and the PrepareForHighlights flag are read on
        /// enumeration, not at the call.
        /// </summary>
        public static IEnumerable<IDataContent> GetDataContents(DeviceInfo deviceInfo, DisplayMethod displayMethod)
        {
            System.Func<PropertyStore> func1 = null;
            System.Func<Highlights> func2 = null;
                // Any other display method, or Highlights while PrepareForHighlights is false,
                // yields an empty sequence.
                if (displayMethod == DisplayMethod.Properties)
                {
                        if (func1 == null)
                        {
                            func1 = (() => DeviceInfoBinder.BindProperties(deviceInfo));
                        }
                        // The delegate is handed over, so BindProperties runs only when it is
                        // invoked.
                        yield return new LazyLoadDataContent<PropertyStore>("Properties", func1, null);
                }
                else if (displayMethod == DisplayMethod.Highlights && Data.Memory.MemoryRange.PrepareForHighlights)
                {
                        if (func2 == null)
                        {
                            func2 = () => new Highlights(GetFieldHighlights(deviceInfo));
                        }
                        yield return new LazyLoadDataContent<Highlights>("Highlights", func2, null);
                }
        }

        /// <summary>
        /// Flattens every field's Source highlights into one lazy sequence; DeviceInfo is passed in
        /// as the fields it enumerates.
        /// </summary>
        private static IEnumerable<Highlight> GetFieldHighlights(IEnumerable<MetaDataField> deviceInfo)
        {
            foreach (var metaField in deviceInfo)
            {
                foreach (var highlight in Highlights.FromMemoryRange(metaField.Source))
                {
                    yield return highlight;
                }
            }
        }

        /// <summary>
        /// For a single field only Highlights is offered, and PrepareForHighlights is not checked.
        /// </summary>
        public static IEnumerable<IDataContent> GetDataContents(MetaDataField metaDataField, DisplayMethod displayMethod)
        {
            System.Func<Highlights> func1 = null;
                if (displayMethod == DisplayMethod.Highlights)
                {
                    if (func1 == null)
                    {
                        func1 = () => new Highlights(Highlights.FromMemoryRange(metaDataField.Source));
                    }
                    yield return new LazyLoadDataContent<Highlights>("Highlights", func1, null);
                }
        }
    }
}
