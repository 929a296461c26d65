/*
 * Builds and drives the data displayers shown in a dock container. InitializeDisplayers asks
 * DataDisplayService for displayer descriptors for each display type and creates each displayer
 * through ViewControllerFactory. It shows the displayers in priority order and records one
 * (display type, displayer) pair for every type a descriptor handles. Display then walks those
 * pairs for each data content whose Name matches, stopping at the first displayer that reports
 * ContentSet. The pairs persist across calls until OnClose clears them, so Display matches nothing
 * before InitializeDisplayers has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Processors;
using Plugins;
using Presentation.Core;
using Presentation.Services.DataDisplay;
using Services.Trace;
using Utils.Collections;
using Presentation.Workspace;

namespace Presentation.DataDisplay
{
    /// <summary>
    /// Controller for all displayers.
    /// </summary>
    public class DockContainerController : AbstractController<DockContainerWorkItem>
    {
        private readonly DataDisplayersCollection _displayers = new DataDisplayersCollection();

        /// <summary>
        /// Initialize the displayers
        /// </summary>
        /// <param name="displayTypes"></param>
        /// <returns>True if any displayer was initialized, otherwise false.</returns>
        public bool InitializeDisplayers(IEnumerable<string> displayTypes)
        {
            // Keys are priorities kept unique by NextLower; the list yields views in ascending
            // priority when they are shown.
            var sortedDisplayers = new SortedList<double, IDataDisplayer>();
            var displayers = new List<Pair<string, IDataDisplayer>>();
            // The first displayer created, not the one with the best priority, receives focus at
            // the end.
            IDataDisplayer first = null;
            if (displayTypes != null)
            {
                foreach (string displayType in displayTypes)
                {
                    IEnumerable<DataDisplayerDescriptor> descriptors = DataDisplayService.GetDataDisplayers(displayType).Distinct();
                    foreach (DataDisplayerDescriptor descriptor in descriptors)
                    {
                        try
                        {
                            // A failed creation, or a factory result that does not implement
                            // IDataDisplayer, is caught below and traced, so one bad descriptor
                            // does not stop the rest.
                            IDataDisplayer displayer = (IDataDisplayer)ViewControllerFactory.Create(descriptor.ViewType, descriptor.DisplayerType, ViewContent);
                            if (first == null)
                            {
                                first = displayer;
                            }
                            displayer.ViewContent = displayer.ViewContent;
                            double priority = DataDisplayService.GetDisplayerPriority(displayer.GetType());
                            // A colliding priority is moved to the next lower representable value.
                            while (sortedDisplayers.ContainsKey(priority))
                            {
                                priority = NextLower(priority);
                            }
                            sortedDisplayers.Add(priority, displayer);
                            foreach (string displayinType in descriptor.DisplayTypes)
                            {
                                displayers.Add(new Pair<string, IDataDisplayer>(displayinType, displayer));
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceService.Trace(TraceLevel.Error, "Failed to create displayer of type {0} for display type {1}: {2}",
                                               descriptor.DisplayerType, displayType, ex.Message);
                        }
                    }
                }
            }

            // A single displayer is shown on its own; otherwise each one becomes a document view,
            // in priority order.
            if (sortedDisplayers.Values.Count == 1)
            {
                ViewContent.ShowSingleView(sortedDisplayers.Values.First().ViewContent);
            }
            else
            {
                foreach (IDataDisplayer displayer in sortedDisplayers.Values)
                {
                    ViewContent.ShowView(displayer.ViewContent, ViewStyle.Document);
                }
            }

            _displayers.AddRange(displayers);

            if (first != null)
            {
                ViewContent.FocusView(first.ViewContent);
            }

            // Counts every stored pair, including pairs from earlier calls. A displayer whose
            // descriptor lists no display types is shown but adds no pair.
            return _displayers.Count > 0;
        }

        /// <summary>
        /// Display the provided data instances.
        /// </summary>
        /// <param name="dataContents"></param>
        /// <param name="displayMethod"></param>
        /// <returns>True if the data was successfully displayed, otherwise false.</returns>
        public bool Display(IEnumerable<IDataContent> dataContents, DisplayMethod displayMethod)
        {
            bool result = false;
            WorkspaceManager.Working = true;
            foreach (IDataContent dataContent in dataContents)
            {
                foreach (Pair<string, IDataDisplayer> pair in _displayers)
                {
                    string displayType = pair.A;
                    IDataDisplayer displayer = pair.B;
                    if (displayType == dataContent.Name)
                    {
                        try
                        {
                            // On a Default display, a displayer that already holds content is
                            // skipped so that the next matching displayer gets this content.
                            if (displayer.ContentSet && displayMethod == DisplayMethod.Default)
                            {
                                continue;
                            }
                            displayer.Display(dataContent, displayMethod);
                            // The first displayer that accepts the content ends the search for
                            // that content and makes the result true.
                            if (displayer.ContentSet)
                            {
                                result = true;
                                break;
                            }
                            // A displayer that declined a Default display is hidden.
                            if (displayMethod == DisplayMethod.Default)
                            {
                                displayer.ViewContent.IsVisible = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceService.Trace(TraceLevel.Error, "Failed to display data: {0}", ex.Message);
                        }
                    }
                }
            }
            WorkspaceManager.Working = false;
            return result;
        }

        internal void OnClose()
        {
            _displayers.Clear();
        }

        /// <summary>
        /// Returns the closest double below value by stepping its IEEE 754 bit pattern. A positive
        /// value loses one unit in the last place and a negative value gains one, e.g. 1.0 becomes
        /// 0.9999999999999999 and -1.0 becomes -1.0000000000000002.
        /// </summary>
        private static double NextLower(double value)
        {
            // Decrementing the bits of zero would not give a negative number, so the smallest
            // negative subnormal is returned instead.
            if (value == 0)
            {
                return -double.Epsilon;
            }
            long bits = BitConverter.DoubleToInt64Bits(value);
            return BitConverter.Int64BitsToDouble(value > 0 ? bits - 1 : bits + 1);
        }

        #region Nested Types

        private class DataDisplayersCollection: List<Pair<string, IDataDisplayer>>
        {
        }

        #endregion
    }
}
