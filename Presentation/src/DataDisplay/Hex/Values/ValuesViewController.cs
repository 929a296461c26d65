/*
 * Shows decoded values of the bytes at the current hex selection through a list of value
 * displayers. SetupValues fills the list with the built-in displayers plus every plugin type
 * implementing IValueDisplayer, and registers each one with the view. OnHexDataChange stores the
 * stream. Each selection or offset change normalizes the range and calls UpdateValues, which reads
 * up to 1024 bytes from the selection start, hands them with the selection length to every
 * displayer, and then refreshes the view. OnPluginsModify clears the view and runs SetupValues
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvetor.LegacyPlugins.Values;
using Logic.Services.UserPlugins;
using Presentation.Core;
using Presentation.DataDisplay.Hex.Values.ValueDisplayers;
using Services.Logger;
using Services.Trace;
using Utils.Streams;

namespace Presentation.DataDisplay.Hex.Values
{
    internal class ValuesViewController : AbstractController<ValuesViewContent>
    {
        /// <summary>
        /// Caps how many bytes are read for the displayers, however long the selection or stream
        /// is.
        /// </summary>
        private const int VALUE_BUFFER_MAX_SIZE = 1024;


        /// <summary>
        /// Built-in displayers come first, followed by plugin displayers in the order the plugin
        /// service returns them; the view receives them in this same order.
        /// </summary>
        private readonly List<IValueDisplayer> _valueDisplayers = new List<IValueDisplayer>();
        private Stream _stream;
        private long _streamLength;
        private long _selectionOffset;
        private long _selectionLength;

        public void SetupValues()
        {
            // Clearing first lets SetupValues run again after a plugin change without duplicating
            // displayers.
            _valueDisplayers.Clear();

            _valueDisplayers.AddRange(new IValueDisplayer[]{
                                                            new _8BitValueDisplayer(),
                                                            new _16BitValueDisplayer(),
                                                            new _32BitValueDisplayer(),
                                                            new _64BitValueDisplayer(),
                                                            new StringValueDisplayer(),
                                                            new DateTimeValueDisplayer(),
                                                            new BinaryValueDisplayer()
                                                            });

            IEnumerable<Type> valueDisplayerTypes = UserPluginsService.GetLoadedPluginsTypesImplementing<IValueDisplayer>();
            foreach (Type valueDisplayerType in valueDisplayerTypes)
            {
                // A plugin type that cannot be instantiated, for example one without a public
                // parameterless constructor, is logged and skipped so the remaining displayers
                // still load.
                try
                {
                    var valueDisplayer = (IValueDisplayer)Activator.CreateInstance(valueDisplayerType);
                    _valueDisplayers.Add(valueDisplayer);
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Warning, "Failed to create a search provider of type \"{0}\": {1}", valueDisplayerType, e.Message);
                    ServiceLog.Error(e);
                }
            }

            ValuesViewContent contentView = ViewContent;
            foreach (var valueDisplayer in _valueDisplayers)
            {
                // A displayer the view rejects is logged but stays in the list, so UpdateValues
                // still feeds it values.
                try
                {
                    contentView.AddValueDisplayer(valueDisplayer);
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Warning, "Failed to add data displayer of type {0}: {1}", valueDisplayer.GetType(), e.Message);
                    ServiceLog.Error(e);
                }
            }
            contentView.CollapseAll();
        }

        public void OnHexDataChange(Stream stream, long selectionOffset, long selectionLength)
        {
            _stream = stream;
            // The length is cached so UpdateValues can bound its read; a null stream gives 0 and
            // makes UpdateValues do nothing.
            _streamLength = stream != null ? stream.Length : 0;
        }

        public void OnHexSelectionChange(long selectionOffset, long selectionLength)
        {
            // A negative length means the selection was made backwards, and it is turned into a
            // forward range, e.g. offset 10 with length -4 becomes offset 6 with length 4.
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
            _selectionOffset = offset;
            // A plain caret move is treated as an empty selection that starts at the caret.
            _selectionLength = 0;

            UpdateValues();
        }

        public void OnPluginsModify()
        {
            ValuesViewContent contentView = ViewContent;
            contentView.Clear();
            SetupValues();
        }

        private void UpdateValues()
        {
            if (_stream != null)
            {
                // Reading starts at the normalized selection start, and the count is the bytes
                // left in the stream capped at 1024, e.g. offset 2500 in a 3000-byte stream reads
                // 500 bytes.
                _stream.Position = _selectionOffset;
                byte[] buffer = _stream.ReadBytes(Math.Min(_streamLength - _selectionOffset, VALUE_BUFFER_MAX_SIZE));

                foreach (var valueDisplayer in _valueDisplayers)
                {
                    // Every displayer receives the same buffer together with the selection length,
                    // which can be smaller or larger than the buffer.
                    valueDisplayer.UpdateValue(buffer, (int)_selectionLength);
                }


                {
                    ValuesViewContent contentView = ViewContent;
                    contentView.UpdateValues();
                }
            }
        }

        public void ExpandAll()
        {
            ValuesViewContent contentView = ViewContent;
            contentView.ExpandAll();
        }

        public void CollapseAll()
        {
            ValuesViewContent contentView = ViewContent;
            contentView.CollapseAll();
        }
    }
}
