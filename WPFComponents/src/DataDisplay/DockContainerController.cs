/*
 * Creates the data displayers for a set of display types, shows their views in the dock container,
 * and routes data to them. InitializeDisplayers builds each displayer through
 * ViewControllerFactory, orders the views by priority, and records one pair for each display type
 * name and displayer. Display and CanDisplay then match each data content's Name against those
 * names. WorkspaceManager.Working is held true while Display and CanDisplay loop. OnClose empties
 * the pairs, after which no content matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Logic.Services.Media;
using Infrastructure.Interfaces.Data;
using Services.Trace;
using Utils.Collections;
using WPFComponents.Core;
using WPFComponents.Services.DataDisplay;
using WPFComponents.Workspace;

namespace WPFComponents.DataDisplay
{ 
    public class DockContainerController : AbstractController<DockContainerWorkItem>
    {
        /// <summary>
        /// Each pair maps a display type name (A) to a displayer (B). One displayer appears once
        /// for every name it handles.
        /// </summary>
        private class DataDisplayersCollection : List<Pair<string, IDataDisplayer>>
        {
        }

        private readonly DataDisplayersCollection _displayers = new DataDisplayersCollection();

        #region Public methods

        public bool InitializeDisplayers(IEnumerable<string> displayTypes)
        {
            // Keys are priorities, so iteration, and therefore view order, runs from lowest to
            // highest priority.
            var displayers = new SortedList<double, IDataDisplayer>();

            var dataDisplayers = new List<Pair<string, IDataDisplayer>>();
            
            //First one get the focus
            IDataDisplayer firstDisplayer = null;

            if (displayTypes != null)
            {
                foreach (string displayType in displayTypes)
                {
                    // Distinct drops repeated descriptors within this type. A descriptor returned
                    // for two requested types still yields two displayers.
                    foreach (DataDisplayerDescriptor ddd in DataDisplayService.GetDataDisplayers(displayType).Distinct())
                    {
                        try
                        {
                            var dataDisplayer = (IDataDisplayer)ViewControllerFactory.Create(ddd.ViewType, ddd.DisplayerType, ViewContent);
                            // The first displayer created gets the focus, whatever its priority.
                            if(firstDisplayer == null)
                            {
                                firstDisplayer = dataDisplayer;
                            }
                            dataDisplayer.ViewContent = dataDisplayer.ViewContent;
                            double priority = DataDisplayService.GetDisplayerPriority(dataDisplayer.GetType());
                            // Stepping a priority down to the next representable value gives
                            // duplicate priorities distinct keys just below the original in the
                            // sorted list.
                            while (displayers.ContainsKey(priority))
                                priority = NextLowerPriority(priority);
                            displayers.Add(priority, dataDisplayer);
                            // Pairs are recorded for every type the descriptor lists, not only for
                            // the requested one.
                            foreach (var pair in ddd.DisplayTypes)
                            {
                                dataDisplayers.Add(new Pair<string, IDataDisplayer>(pair, dataDisplayer));
                            }
                        }
                        catch(Exception exc)
                        {
                            // A failed creation is traced and skipped, and the remaining
                            // descriptors are still tried.
                            TraceService.Trace(TraceLevel.Error, "Failed to create displayer of type {0} for display type {1}: {2}",
                                                                 ddd.DisplayerType, displayType, exc.Message);
                        }
                    }
                      
                }
            }

            // Exactly one view goes through ShowSingleView; with zero views nothing is shown.
            if (displayers.Values.Count == 1)
            {
                ViewContent.ShowSingleView(displayers.Values.First().ViewContent);
            }
            else
            {
                foreach (IDataDisplayer displayer in displayers.Values)
                {
                    ViewContent.ShowView(displayer.ViewContent, ViewStyle.Document);
                }
            }

            // Pairs accumulate across calls, so the result is true if any call so far has stored a
            // displayer.
            _displayers.AddRange(dataDisplayers);
            if (firstDisplayer != null)
            {
                ViewContent.FocusView(firstDisplayer.ViewContent);
            }
            return _displayers.Count > 0;
        }

        public bool Display(IEnumerable<IDataContent> dataContents, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            var displayedContent = false;
            WorkspaceManager.Working = true;
            foreach (var dataContent in dataContents)
            {
                foreach (var dataDisplayer in _displayers)
                {
                    var type = dataDisplayer.A;
                    var displayer = dataDisplayer.B;

                    if (type == dataContent.Name)
                    {
                        try
                        {
                            // With DisplayMethod.Display, a displayer that already holds content
                            // is skipped.
                            if (displayer.ContentSet && displayMethod == DisplayMethod.Display)
                                continue;
                            displayer.Display(dataContent, displayMethod, forceClearFilter);
                            // The first displayer that takes the content ends the search for that
                            // content. A Display call that leaves ContentSet false hides that
                            // displayer's view.
                            if(displayer.ContentSet)
                            {
                                displayedContent = true;
                                break;
                            }
                            else
                            {
                                if (displayMethod == DisplayMethod.Display)
                                {
                                    displayer.ViewContent.IsVisible = false;
                                }
                            }

                        }
                        catch (Exception exc)
                        {
                            // The exception is traced and the next matching displayer is tried.
                            TraceService.Trace(TraceLevel.Error, "Failed to display data: {0}", exc.Message);
                        }
                    }
                }
            }
            WorkspaceManager.Working = false;
            return displayedContent;
        }

        internal void OnClose()
        {
            _displayers.Clear();
        }

        /// <summary>
        /// Returns the next representable double toward negative infinity by stepping the IEEE bit
        /// pattern. For example, 1.0 gives 0.9999999999999999, -1.0 gives -1.0000000000000002, and
        /// 0 or -0 gives -double.Epsilon.
        /// </summary>
        private static double NextLowerPriority(double value)
        {
            if (value == 0)
                return -double.Epsilon;
            long bits = BitConverter.DoubleToInt64Bits(value);
            return BitConverter.Int64BitsToDouble(value > 0 ? bits - 1 : bits + 1);
        }

        public global::Services.JumpService.TryJumpResultArgs CanDisplay(IEnumerable<IDataContent> dataContents, DisplayMethod displayMethod)
        {
            WorkspaceManager.Working = true;
            global::Services.JumpService.TryJumpResultArgs result = global::Services.JumpService.TryJumpResultArgs.Ok;
            foreach (var dataContent in dataContents)
            {
                foreach (var dataDisplayer in _displayers)
                {
                    var type = dataDisplayer.A;
                    var displayer = dataDisplayer.B;

                    if (type == dataContent.Name)
                    {
                        try
                        {
                            if (displayer.ContentSet && displayMethod == DisplayMethod.Display)
                                continue;
                            global::Services.JumpService.TryJumpResultArgs displayerResult = displayer.CanDisplay(dataContent, displayMethod);
                            if(displayerResult.JumpResult != global::Services.JumpService.TryJumpResult.Ok)
                            {
                                // The break ends the search only for this content, so a later
                                // content's non-Ok answer replaces an earlier one. Exceptions are
                                // traced and count as Ok.
                                result = displayerResult;
                                break;
                            }
                        }
                        catch (Exception exc)
                        {
                            TraceService.Trace(TraceLevel.Error, "Failed to display data: {0}", exc.Message);
                        }
                    }
                }
            }
            WorkspaceManager.Working = false;
            return result;
        }

        #endregion Public methods
    }
}
