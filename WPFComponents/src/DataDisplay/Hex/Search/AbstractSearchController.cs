/*
 * Base controller for hex searches. BeginSearch starts SearchInternal on a background delegate,
 * which walks the matches of a Search over the hex view's data stream and reports progress to a
 * progress monitor. In find-all mode each match, optionally filtered by the decoded bytes before
 * or after it, becomes a result item in the output list, added between BeginUpdate and EndUpdate.
 * Otherwise the view jumps to and selects the first match not at its current offset. A static flag
 * allows one search at a time per closed controller type, and _doSearch, cleared by StopSearch,
 * ends the loop. Subclasses can replace GetSearch and CreateResultsItem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Data.Memory;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Services.UILocalization;
using Utils.Data;
using WPFComponents.Core;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using WPFComponents.Services.ProgressDialog;
using WPFComponents.Workspace;

namespace WPFComponents.DataDisplay.Hex.Search
{
    internal abstract class AbstractSearchController<TController, TContent> : HexResultsOutputController<TController, TContent>
        where TController : AbstractSearchController<TController, TContent>
        where TContent : HexResultsOutputViewContent<TContent, TController>
    {
         /// <summary>
         /// Base added to an id from IdProvider to form this controller's highlight level.
         /// </summary>
         private const int HIGHLIGHT_PREFIX = 0x20000;
         /// <summary>
         /// Static, so shared by every instance of the same closed generic type; set in BeginSearch
         /// and cleared in SearchInternal's outer finally.
         /// </summary>
         private static bool _searchInProgress;
         protected SearchParameters SearchParams { get; private set; }
        /// <summary>
        /// Volatile because StopSearch writes it from another thread while the search loop reads
        /// it.
        /// </summary>
        private volatile bool _doSearch;

        protected AbstractSearchController()
         {
             HighlightLevels = new[] { HIGHLIGHT_PREFIX + IdProvider.GetId() };
         }

        /// <summary>
        /// Returns silently if a search is already running. A null argument keeps the previous
        /// SearchParams, so a repeated search reuses them. The flag is set before the delegate
        /// starts, so a second call made in the meantime is rejected.
        /// </summary>
        public void BeginSearch(SearchParameters searchParams)
        {
            if (_searchInProgress)
            {
                return;
            }
            _searchInProgress = true;
            if (searchParams != null)
            {
                SearchParams = searchParams;
            }

            Action del = SearchInternal;
         
            // Delegate BeginInvoke runs SearchInternal on a thread-pool thread and returns at
            // once; no callback or result is collected.
            del.BeginInvoke(null ,null);
        }

        public void StopSearch()
        {
            _doSearch = false;
        }

        private void SearchInternal()
        {
            // Gives the worker thread the application's UI culture so the resource strings fetched
            // here are localized.
            Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;
            var content = ViewContent;
            var workItem = (HexDataDisplayerWorkItem)content.WorkItem;
            HexDataViewController hexView = workItem.HexDataViewController;

            IProgressMonitor progress =
                ProgressDialogService.CreateProgressMonitor(
                    ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchDataSearch"), 0, true);
            try
            {
                HighlightTextColor = SearchParams.TextColor;
                HighlightBgColor = SearchParams.BackgroundColor;


                // Cancelling the progress dialog stops the loop through _doSearch.
                progress.Canceled += (o, e) => StopSearch();
                var stream = hexView.Data;

                if (SearchParams == null)
                {
                    return;
                }
                _doSearch = true;
                Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;

                WorkspaceManager.Working = true;
                progress.BeginTask(ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchDataSearching"), 100, true);

                Search search = GetSearch(stream, hexView.Offset);

                IEnumerable<SearchResult> results = search.FindTerms();

                int resultsFound = 0;
                int currentProgress = 0;
                long firstResultOffset = hexView.Offset;
                // Existing results are cleared for find-next and for find-all with ActiveOverride;
                // other find-all targets keep them.
                if ((SearchParams.FindAll && SearchParams.SearchOutputTarget == SearchOutputTarget.ActiveOverride) || !SearchParams.FindAll)
                {
                    ClearResults();
                }
                if (SearchParams.FindAll)
                {
                    BeginUpdate();
                }
                // This inner finally ends the batched list update and refreshes the results count
                // even when the loop breaks, returns or throws.
                try{
                 foreach (SearchResult result in results)
                    {
                    if (!_doSearch)
                    {
                        break;
                    }
                    if (result != null)
                    {
                        resultsFound++;
                    }
                    // The progress bar and the found-count caption change only when the search
                    // reports a higher progress value.
                    int newProgress = search.Progress;
                    if (newProgress > currentProgress)
                    {
                        progress.WorkDone = newProgress;
                        if (SearchParams.FindAll)
                        {
                            progress.TaskName = ResourceService.GetString(
                                 "ClientDataDisplayHexDataDisplaySearchDataStringsFound",
                                 ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchDataSearching"),
                                 resultsFound);
                        }
                        currentProgress = newProgress;
                    }
                    if (result != null)
                    {
                        // In find-next mode a match exactly at the current view offset is skipped,
                        // so repeating the search moves past the current match.
                        if (SearchParams.FindAll || result.Offset != firstResultOffset)
                        {
                            if (SearchParams.FindAll)
                            {
                                object resultSource = null;
                                var otherSources = new ResultsFilePartCollection();
                                if (SearchParams.ShowSources)
                                {
                                    var sources = HighlightsUtil.GetRangeSourceRanges(stream as MemoryRange, result.Offset, result.Length);
                                    if (sources != null && sources.Length > 0)
                                    {
                                        resultSource = HighlightsUtil.GetRangeSource(sources[0]);
                                        for (var i = (resultSource == null ? 0 : 1); i < sources.Length; i++) //if resultSource is null (can happen only in the first index) then don't skip any sources, in any other case skip source 0 which is considered 'resultSource'
                                        {
                                            var sourceName = HighlightsUtil.GetChunkText(sources[i]);
                                            var filePart = new ResultsFilePart(sourceName, 0, 0);
                                            otherSources.Add(filePart);
                                        }
                                    }
                                }
                                string additionalDataBefore = string.Empty;
                                if (SearchParams.AdditionalData.ShowAdditionalDataBefore)
                                {
                                    // Reads ShowBeforeLength bytes starting ShowBeforeCount bytes
                                    // before the match; for a match at 100 with count 8 and length
                                    // 4, it reads offsets 92 to 95.
                                    additionalDataBefore = DecodeAddtionalData(stream, result.Offset - SearchParams.AdditionalData.ShowBeforeCount,
                                        SearchParams.AdditionalData.ShowBeforeLength, SearchParams.AdditionalData.BeforeType);

                                    // When a filter is set, a match whose decoded text does not
                                    // contain it (ignoring case) is dropped and uncounted. Empty
                                    // decoded text, which out-of-range reads return, also drops
                                    // the match.
                                    if (!string.IsNullOrEmpty(SearchParams.AdditionalData.ShowBeforeFilter))
                                    {
                                        if (additionalDataBefore.IndexOf(SearchParams.AdditionalData.ShowBeforeFilter, StringComparison.InvariantCultureIgnoreCase) < 0)
                                        {
                                            resultsFound--;
                                            continue;
                                        }
                                    }
                                }

                                string additionalDataAfter = string.Empty;
                                if (SearchParams.AdditionalData.ShowAdditionalDataAfter)
                                {
                                    // Starts ShowAfterCount bytes after the match start, or after
                                    // the match end when ShowAfterAtResultEnd is set; a 5-byte
                                    // match at 100 with count 2 starts at 102 or 107.
                                    long startOffset = result.Offset + SearchParams.AdditionalData.ShowAfterCount;
                                    if (SearchParams.AdditionalData.ShowAfterAtResultEnd)
                                    {
                                        startOffset += result.Length;
                                    }
                                    additionalDataAfter = DecodeAddtionalData(stream, startOffset,
                                        SearchParams.AdditionalData.ShowAfterLength, SearchParams.AdditionalData.AfterType);

                                    if (!string.IsNullOrEmpty(SearchParams.AdditionalData.ShowAfterFilter))
                                    {
                                        if (additionalDataAfter.IndexOf(SearchParams.AdditionalData.ShowAfterFilter, StringComparison.InvariantCultureIgnoreCase) < 0)
                                        {
                                            resultsFound--;
                                            continue;
                                        }
                                    }
                                }

                                AddResult(CreateResultsItem(result, resultSource, otherSources, additionalDataBefore, additionalDataAfter));
                            }
                            else
                            {
                                // Moves the view to the match and selects it. Returning still runs
                                // the finally blocks, so no not-found message is shown and the
                                // flags are reset.
                                hexView.SetOffset(result.Offset);
                                hexView.SetSelectionOffset(result.Offset);
                                hexView.SetSelectionLength(result.Length);
                                return;
                            }
                        }
                    }
                 }
                 // Reached only when the loop ends without selecting a match, including a loop
                 // stopped by StopSearch.
                 if (!SearchParams.FindAll)
                 {
                     MessageService.Show(
                         ResourceService.GetString(
                             "ClientDataDisplayHexDataDisplaySearchDataStringNotFound"),
                         ResourceService.GetString(
                             "ClientDataDisplayHexDataDisplaySearchDataFind"),
                         MessageInput.OK,
                         MessageType.Information);
                 }
             }
             finally
             {
                 if (SearchParams.FindAll)
                 {
                     EndUpdate();
                    SetResultsCount(ViewContent.OutputName);
                 }
             }
             } catch (ObjectDisposedException)
                { }
             catch (Exception x)
                {
                    // An ObjectDisposedException is swallowed without logging; other failures are
                    // traced and logged rather than rethrown, since nothing waits on this
                    // delegate.
                    TraceService.Trace(TraceLevel.Error, string.Format("Unexpected search error: {0}", x.Message));
                    ServiceLog.Error(x);
                }
             finally
             {
                 // Runs on every exit from the try, so the progress dialog closes and the
                 // in-progress and workspace-busy flags reset.
                 progress.Done();
                 _searchInProgress = false;
                 WorkspaceManager.Working = false;
             }
        }

        /// <summary>
        /// Decodes length bytes at offset into display text of the requested type. An empty string
        /// comes back when offset is negative, length is not positive, the range passes the end of
        /// the stream, any exception occurs, or the type is not listed.
        /// </summary>
        private static string DecodeAddtionalData(Stream data, long offset, int length, AdditionalDataType type)
        {
            try
            {
                if (offset < 0 || length <= 0 || offset + length > data.Length)
                {
                    return string.Empty;
                }

                // Saves and restores the stream position so this read does not move the position
                // of the stream the search is walking.
                var suspendedPosition = data.Position;
                data.Seek(offset, SeekOrigin.Begin);
                var additionalValueBytes = new byte[length];
                data.Read(additionalValueBytes, 0, additionalValueBytes.Length);
                data.Position = suspendedPosition;

                switch (type)
                {
                    case AdditionalDataType.Hex:
                        return ByteArray.ToBytesString(additionalValueBytes);

                    case AdditionalDataType.TextASCII:
                        TextOperations.CleanAsciiNullValues(additionalValueBytes);
                        return TextOperations.ReadString(additionalValueBytes, 0, length, TextEncoding.ASCII);
                    
                    case AdditionalDataType.TextUTF8:
                        TextOperations.CleanAsciiNullValues(additionalValueBytes);
                        return TextOperations.ReadString(additionalValueBytes, 0, length, TextEncoding.UTF8);
                       
                    case AdditionalDataType.TextUnicode:
                       TextOperations.CleanUnicodeNullValues(additionalValueBytes);
                       // Unicode data is decoded both ways, big-endian then little-endian, joined
                       // by " / ".
                       return TextOperations.ReadString(additionalValueBytes, 0, length, TextEncoding.Unicode, Endianity.BigEndian) + @" / " +
                              TextOperations.ReadString(additionalValueBytes, 0, length, TextEncoding.Unicode, Endianity.LittleEndian);
                    
                    case AdditionalDataType.Text7Bit:
                       return TextOperations.ReadString(additionalValueBytes, 0, length, TextEncoding.Text7Bit, Endianity.BigEndian);
                }
            }
            catch { }
            return string.Empty;
        }

        #region Overrides of ToolStripContentManager<TController,TContent>
        
        /// <summary>
        /// Hook for subclasses; by default it searches with the current parameters, starting at the
        /// view offset.
        /// </summary>
        protected virtual Search GetSearch(Stream stream, long startOffset)
        {
            return new Search(SearchParams, stream, startOffset);
        }

        /// <summary>
        /// Copies the match's offset, length, value and value type together with its source, the
        /// other sources and the decoded context; Tag records typeof(SearchResult).
        /// </summary>
        protected virtual SearchResultsItem CreateResultsItem(SearchResult searchResult, object source, ResultsFilePartCollection otherSources, string additionalBefore, string additionalAfter)
        {
            var resultsItem = new SearchResultsItem
                                {
                                    Offset = searchResult.Offset,
                                    Length = searchResult.Length,
                                    Value = searchResult.Value,
                                    ValueType = searchResult.ValueType,
                                    Source = source,
                                    FileParts = otherSources,
                                    Tag = typeof(SearchResult),
                                    AdditionalBefore = additionalBefore,
                                    AdditionalAfter = additionalAfter,

                                };
            return resultsItem;
        }

        /// <summary>
        /// Expects every item to be a SearchResultsItem; any other item makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override ResultsListItem ToResultsListItem(ResultsItem item)
        {
            return new SearchResultsListItem((SearchResultsItem)item);
        }
        #endregion


        #region Implementation of AbstractSearchController

        /// <summary>
        /// True only when parameters exist and they ask for find-next rather than find-all.
        /// </summary>
        public bool FindNextEnabled
        {
            get { return SearchParams != null && !SearchParams.FindAll; }
        }
        #endregion
  }
}
