/*
 * Passes content to a hex view. Display branches on the display method: it loads a non-empty
 * stream as the main data, or, once data is shown, applies highlight ranges or a jump offset, and
 * it sets ContentSet when something was applied. The search and strings methods forward to
 * ViewContent, which creates or returns the active search controllers. LoadConfiguration fills a
 * static InfoBase that every instance shares, so InfoBase stays null until it has been called
 * once.
 */
using System;
using Infrastructure.Interfaces;
using Components.HexView;
using Services.Configuration;
using Infrastructure.Events;
using WPFComponents.DataControllers.DataContainers;
using WPFComponents.DataDisplay.Hex.Highlights;
using WPFComponents.DataDisplay.Hex.Search.Data;
using WPFComponents.DataDisplay.Hex.Search.Regex;
using WPFComponents.DataDisplay.Hex.Search.String;

namespace WPFComponents.DataDisplay.Hex
{
    [WPFComponents.Core.DataDisplayer(typeof(HexDataDisplayerWorkItem), 1.1, "Binary", "Highlights", "Offset")]
    internal class HexDataDisplayerController : Core.AbstractController<HexDataDisplayerWorkItem>, 
                                                Core.IDataDisplayer
    {
        private static HexInfoBase _infoBase;


        #region IDataDisplayer Members
        public void Display(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            DataDisplay.Hex.HexView.HexDataViewController hexDataDisplayer = ViewContent.HexDataViewController;

            if (displayMethod == Infrastructure.DisplayMethod.Data)
            {
                if (dataContent.Data is System.IO.Stream)
                {
                    var stream = dataContent.Data as System.IO.Stream;

                    // An empty stream returns before DisplayData, leaving the previous data and
                    // ContentSet untouched; data that is not a Stream is ignored in the same way.
                    if (stream.Length == 0)
                    {
                        return;
                    }

                    hexDataDisplayer.DisplayData(stream);

                    // The as cast yields null when the stream is not a MemoryRange, so in that
                    // case the view is updated with null.
                    ViewContent.UpdateView(dataContent.Data as Data.Memory.MemoryRange);
                    ContentSet = true;
                }
            }
            else if (displayMethod == Infrastructure.DisplayMethod.Decorations)
            {
                // Decorations apply only over loaded bytes, so nothing is applied while the view
                // holds no data or zero-length data.
                if (hexDataDisplayer.Data == null || hexDataDisplayer.Data.Length == 0)
                {
                    return;
                }

                WPFComponents.DataControllers.DataContainers.Highlights highlights = dataContent.Data as WPFComponents.DataControllers.DataContainers.Highlights;
                if (highlights != null)
                {
                    Data.Memory.MemoryRange memoryRange = hexDataDisplayer.Data as Data.Memory.MemoryRange;
                    if (memoryRange != null)
                    {
                        HighlightsViewController highlightsViewController = ViewContent.HighlightsViewController;
                        // Converts the highlights to chunks, wraps them in a MemoryRange and asks
                        // it for the highlights that fall in the displayed range. It then returns,
                        // so the Offset branch below is skipped.
                        highlightsViewController.SetHightlights((new Data.Memory.MemoryRange(highlights.ToChunks())).GetHighlights(memoryRange));
                        ContentSet = true;
                        return;
                    }

                }

                // Reached when the content is not Highlights or the displayed data is not a
                // MemoryRange. The cast below unboxes, so Data must be a boxed long; a boxed int
                // would throw InvalidCastException.
                if (dataContent.Name == "Offset")
                {
                    long offset = (Int64)dataContent.Data;
                    ViewContent.HexDataViewController.SetOffset(offset);
                    ContentSet = true;
                }
            }
        }

        /// <summary>
        /// Set to true by each Display branch that applies content; none of the methods shown set
        /// it back to false.
        /// </summary>
        public bool ContentSet
        {
            get;
            private set; 
        }
        #endregion

        public void LoadConfiguration()
        {
            // Reads the section from the configuration service and keeps only its InfoBase, in the
            // static field.
            HexDataDisplayerConfiguration hexDataDisplayerConfiguration = global::Services.Configuration.ConfigurationService.GetSection<HexDataDisplayerConfiguration>();
            _infoBase = hexDataDisplayerConfiguration.InfoBase;
        }


        #region Searching

        //Data search
        public DataSearchController CreateNewSearch()
        {
            return ViewContent.CreateNewDataSearch();

        }

        public DataSearchController GetActiveSearch()
        {
            return ViewContent.GetActiveDataSearch();
        }

        //Regex search
        public RegexSearchController CreateNewRegexSearch()
        {
            return ViewContent.CreateNewRegexSearch();

        }

        public RegexSearchController GetActiveRegexSearch()
        {
            return ViewContent.GetActiveRegexSearch();
        }
        #endregion

        #region Strings
        public StringSearchViewController CreateNewStrings()
        {
            return ViewContent.CreateNewStringSearch();
        }


        public StringSearchViewController GetActiveStrings()
        {
            return ViewContent.GetActiveStringSearch();
        }
        #endregion


        #region Info Base 
        public static HexInfoBase InfoBase
        {
            get
            {
                return _infoBase;
            }
        }
        #endregion

        public global::Services.JumpService.TryJumpResultArgs CanDisplay(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod)
        {
            // Returns Ok without inspecting either argument, so every content and display method
            // is accepted.
            return global::Services.JumpService.TryJumpResultArgs.Ok;
        }
    }
}
