/*
 * Drives the values view by building the list of value displayers from built-in types and loaded
 * plugin types. It feeds them the bytes at the current hex selection and asks the view to redraw.
 * The hex display hands over the stream through OnHexDataChange and the cursor through
 * OnHexSelectionChange or OnHexOffsetChange; only the latter two read bytes. _valueDisplayers is
 * shared between SetupValues, which rebuilds it, and UpdateValues, which walks it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalvetor.LegacyPlugins.Values;
using Logic.Services.UserPlugins;
using Services.Trace;
using WPFComponents.DataDisplay.Hex.Values.ValueDisplayers;
using WPFComponents.Core;
using Services.Logger;

namespace WPFComponents.DataDisplay.Hex.Values
{
    internal class ValuesViewController : AbstractController<ValuesViewContent>
    {
        /// <summary>
        /// Rebuilt by SetupValues; an entry stays here even when adding it to the grid fails, so it
        /// still receives UpdateValue calls.
        /// </summary>
        private readonly List<IValueDisplayer> _valueDisplayers = new List<IValueDisplayer>();
        /// <summary>
        /// Upper bound on bytes read per update, whatever the selection length.
        /// </summary>
        private const int VALUE_BUFFER_MAX_SIZE = 1024;
        private Stream _stream;
        /// <summary>
        /// Cached when the stream is set; 0 when there is no stream.
        /// </summary>
        private long _streamLength;
        /// <summary>
        /// After OnHexSelectionChange this is the start of the selection and _selectionLength is
        /// not negative.
        /// </summary>
        private long _selectionOffset;
        private long _selectionLength;

        public void SetupValues()
        {
            // Cleared first so a rebuild after a plugin change does not duplicate entries.
            _valueDisplayers.Clear();
            _valueDisplayers.AddRange(new IValueDisplayer[]
                                          {
                                              new _8BitValueDisplayer(),
                                              new _16BitValueDisplayer(),
                                              new _32BitValueDisplayer(),
                                              new _64BitValueDisplayer(),
                                              new StringValueDisplayer(),
                                              new DateTimeValueDisplayer(),
                                              new BinaryValueDisplayer()
                                          });



            // Plugin types are created through their parameterless constructor; one that throws is
            // traced, logged and left out while the rest still load.
            var loadedPluginTypes = UserPluginsService.GetLoadedPluginsTypesImplementing<IValueDisplayer>();
            foreach (var pluginType in loadedPluginTypes)
            {
                try
                {
                    var valueDisplayer = (IValueDisplayer)Activator.CreateInstance(pluginType);
                    _valueDisplayers.Add(valueDisplayer);
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Error, "Failed to create a search provider of type \"{0}\": {1}", pluginType, e.Message);
                    ServiceLog.Error(e);
                }
            }

            var valuesViewCtrl = ViewContent;

            foreach (var valueDisplayer in _valueDisplayers)
            {
                // A displayer whose rows fail to register is logged and skipped, and the remaining
                // displayers are still added.
                try
                {
                    valuesViewCtrl.AddValueDisplayer(valueDisplayer);
                }
                catch (Exception exception)
                {
                    TraceService.Trace(TraceLevel.Error, "Failed to add data displayer of type {0}: {1}", valueDisplayer.GetType(), exception.Message);
                    ServiceLog.Error(exception);
                }
            }
            // The view starts with every category collapsed.
            valuesViewCtrl.CollapseAll();
        }

        /// <summary>
        /// Stores the stream and its length only; values refresh on the next selection or offset
        /// change.
        /// </summary>
        public void OnHexDataChange(Stream stream, long selectionOffset, long selectionLength)
        {
            _stream = stream;
            _streamLength = stream != null
                                    ? stream.Length
                                    : 0;
        }

        public void OnHexSelectionChange(long selectionOffset, long selectionLength)
        {
            // A backward selection is normalized: offset 100 with length -10 becomes offset 90
            // with length 10.
            if (selectionLength < 0)
            {
                _selectionOffset = selectionOffset + selectionLength;
                _selectionLength = -selectionLength;
            }
            else
            {
                _selectionOffset = selectionOffset;
                _selectionLength = selectionLength;
            }

            UpdateValues();
        }

        public void OnHexOffsetChange(long offset)
        {
            // A caret move counts as an empty selection at that offset.
            _selectionOffset = offset;
            _selectionLength = 0;
            UpdateValues();
        }

        public void OnPluginsModify()
        {
            // Cleared first, since SetupValues only appends rows to the grid.
            var valuesViewContent = ViewContent;
            valuesViewContent.Clear();
            SetupValues();
        }

        private void UpdateValues()
        {
            // Nothing is read or redrawn before a stream has been set.
            if (_stream != null)
            {
                _stream.Position = _selectionOffset;
                // At most 1024 bytes, fewer near the end: stream length 1500 and offset 1000 give
                // 500 bytes, while offset 100 gives 1024.
                var bufLength = Math.Min(_streamLength - _selectionOffset, VALUE_BUFFER_MAX_SIZE);
                var buffer = new byte[bufLength];
                _stream.Read(buffer, 0, buffer.Length);

                foreach (var valueDisplayer in _valueDisplayers)
                {
                    // Every displayer gets the same buffer, which can be longer than the
                    // selection, together with the selection length cast to int.
                    valueDisplayer.UpdateValue(buffer, (int)_selectionLength);
                }

                // The grid is redrawn once, after all displayers have been updated.
                ViewContent.UpdateValues();
            }
        }

        public void ExpandAll()
        {
            ViewContent.ExpandAll();
        }

        public void CollapseAll()
        {
            ViewContent.CollapseAll();
        }
    }
}
