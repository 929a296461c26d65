/*
 * Scans a stream with a set of search providers. It reads the stream in blocks of 512 KiB plus the
 * largest window any provider asks for, so a term that crosses a block edge still lies inside one
 * buffer. FindTerms is an iterator: it initialises the providers, then for each block runs every
 * provider, maps buffer offsets back to stream offsets, and yields the block's results sorted in
 * the search direction. It also yields null each time Progress rises, so callers must skip null
 * items. Subclasses can drop results through FilterResult.
 */
using System;
using System.Collections.Generic;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Search
{
    class Search
    {
        #region Stuff

        /// <summary>
        /// Each step advances by at most this many bytes. The extra window bytes read after it are
        /// read again at the start of the next block.
        /// </summary>
        private const int SEARCH_BUFFER_SIZE = 512 * 1024;

        // Made this class for providers that needs to be run again at the overlap of 2 buffers
        class SearchProviderDescriptor
        {
            public ISearchProvider SearchProvider { get; set; }
            public int WindowSize { get; set; }
            /// <summary>
            /// Set from results that run past the 512 KiB block, passed to the provider with the
            /// next block, and reset to 0 after each successful provider call.
            /// </summary>
            public int Overlap { get; set; }
        }

        #endregion
        #region CTOR

        public Search(SearchParameters searchParams, System.IO.Stream stream, long startOffset)
        {
            SearchParams = searchParams;
            Stream = stream;
            StartOffset = startOffset;
        }

        #endregion
        #region Public methods

        /// <summary>
        /// As an iterator, nothing runs until enumeration begins; the stream position is set and
        /// the providers are initialised on the first MoveNext.
        /// </summary>
        public IEnumerable<SearchResult> FindTerms()
        {
            Stream.Position = StartOffset;

            // With no providers selected, the sequence is empty.
            if (SearchParams.SelectedSearchProviders.Length == 0)
                yield break;

            var maxWindowSize = 0;
            InitializeSearchProviders();
            var descriptors = GetSearchProviderDescriptors(ref maxWindowSize);

            var position = StartOffset;
            var streamLength = Stream.Length;

            var direction = SearchParams.SearchDirection;

            // A downward search that starts at or past the stream end wraps back to offset 0.
            if (direction == SearchDirection.Down)
            {
                if (position >= streamLength)
                {
                    position = 0;
                }
            }
            else
            {
                // An upward search reads the bytes that end at position, so starting maxWindowSize
                // bytes past the start offset, capped at the stream end, lets the first buffer
                // reach that far.
                position = Math.Min((position + maxWindowSize), streamLength);
                if (position < 0)
                {
                    position = streamLength - 1;
                }
            }

            long startPosition = 0;

            var currentProgress = 0;

            var searchResults = new SearchResultCollection();

            // startPosition counts bytes covered, not a stream offset, so the loop ends after one
            // full pass over the stream length even when position wraps around.
            while (startPosition < streamLength)
            {
                var windowSize = SEARCH_BUFFER_SIZE + maxWindowSize;

                if (direction == SearchDirection.Down)
                {
                    if (startPosition + windowSize > streamLength)
                    {
                        // For example, with a stream of 1,000,000 bytes, startPosition 524,288 and
                        // maxWindowSize 10, the window shrinks from 524,298 to 475,712 + 10 - 1 =
                        // 475,721 bytes.
                        windowSize = (int)(streamLength - startPosition) + maxWindowSize - 1;
                    }

                    if ((direction == SearchDirection.Down) && (position + windowSize > streamLength))
                    {
                        // This keeps the read from position inside the stream.
                        windowSize = (int)(streamLength - position);
                    }
                    Stream.Position = position;
                }
                else
                {
                    if (startPosition + windowSize > streamLength)
                    {
                        windowSize = (int)(streamLength - startPosition);
                    }

                    if (position - windowSize < 0)
                    {
                        windowSize = (int)position;
                    }
                    // An upward search reads the windowSize bytes that end at position.
                    Stream.Position = position - windowSize;
                }

                var buffer = new byte[windowSize];
                Stream.Read(buffer, 0, buffer.Length);

                searchResults.Clear();

                for (var di = 0; di < descriptors.Length; di++)
                {
                    var descriptor = descriptors[di];
                    var provider = descriptor.SearchProvider;

                    // Results may start only in the first searchLength bytes, as checked below;
                    // the addtionalLength bytes after them let such a result run to its end. With
                    // a full window and enough stream left, these are 524,288 and maxWindowSize.
                    int searchLength = Math.Min(windowSize, SEARCH_BUFFER_SIZE);
                    searchLength = (int)Math.Min(searchLength, streamLength - startPosition);

                    var addtionalLength = windowSize - searchLength;

                    var providerSearchResults = new SearchResultCollection();
                    try
                    {
                        // A provider that throws is skipped for this block only, and its Overlap
                        // keeps its previous value.
                        provider.Search(buffer, searchLength, addtionalLength, descriptor.Overlap, providerSearchResults);
                    }
                    catch (Exception)
                    { continue; }

                    descriptor.Overlap = 0;

                    foreach (var searchResult in providerSearchResults)
                    {
                        // The additional bytes only let a hit run to its end, so hits that start
                        // in them are dropped here.
                        if (searchResult.Offset < 0 || searchResult.Offset >= searchLength)
                            continue;

                        if (direction == SearchDirection.Down)
                        {
                            // Drops a hit that would run past the end of the stream.
                            if (position + searchResult.Offset + searchResult.Length > streamLength)
                                continue;

                            // Records how far a hit runs past the 512 KiB block. For example, a
                            // hit at offset 524,280 with length 16 gives an Overlap of 8.
                            if (searchResult.Offset + searchResult.Length > SEARCH_BUFFER_SIZE)
                                descriptor.Overlap = Math.Max(descriptor.Overlap, (int)(searchResult.Offset + searchResult.Length - SEARCH_BUFFER_SIZE));
                            // Converts buffer offsets to stream offsets: the buffer starts at
                            // position for a downward search and at position - windowSize for an
                            // upward one.
                            searchResult.Offset += position;
                        }
                        else
                        {
                            var newPosition = position - windowSize;

                            if (newPosition + searchResult.Offset + searchResult.Length > streamLength)
                                continue;

                            searchResult.Offset += newPosition;
                        }

                        searchResults.Add(searchResult);
                    }


                    if (direction == SearchDirection.Up)
                    {
                        // Whatever order this reversal leaves, the sort after all providers have
                        // run sets the final order.
                        searchResults.Reverse();
                    }

                    // Estimates bytes covered plus this provider's share of the window, as a
                    // percentage of the stream. For example, with startPosition 0, a window of
                    // 524,298, 2 providers, di 0 and a stream of 1,048,576 bytes, 262,149 /
                    // 1,048,576 * 100 gives 25.
                    Progress = (int)((startPosition + windowSize * (di + 1) / descriptors.Length) / (double)streamLength * 100);

                    if (Progress > currentProgress)
                    {
                        currentProgress = Progress;

                        // The null item only signals that Progress has changed; it carries no
                        // result.
                        yield return null;
                    }
                }

                var comparePrefix = (direction == SearchDirection.Down) ? 1 : -1;
                // Multiplying the comparison by -1 gives descending offsets for an upward search
                // and ascending offsets for a downward one.
                searchResults.Sort((a, b) => a.Offset.CompareTo(b.Offset) * comparePrefix);

                foreach (var result in searchResults)
                {
                    if (!FilterResult(result))
                        continue;

                    yield return result;
                }

                // The next block starts 512 KiB further on, or one window further when the window
                // is smaller. It wraps at the stream ends until startPosition covers the whole
                // stream.
                var deltaPosition = Math.Min(SEARCH_BUFFER_SIZE, windowSize);
                if (direction == SearchDirection.Down)
                {
                    position += deltaPosition;
                    if (position >= streamLength)
                    {
                        position = 0;
                    }
                }
                else
                {
                    position -= deltaPosition;
                    if (position <= 0)
                    {
                        position = streamLength + 1;
                    }
                }
                startPosition += deltaPosition;
            }
        }

        #endregion
        #region Private methods

        private void InitializeSearchProviders()
        {
            foreach (var provider in SearchParams.SelectedSearchProviders)
            {
                provider.Init();
            }
        }

        /// <summary>
        /// Builds one descriptor per selected provider and returns the largest RequiredWindowLength
        /// through maxWindowSize. It must run after InitializeSearchProviders, because the window
        /// lengths depend on state set in Init.
        /// </summary>
        private SearchProviderDescriptor[] GetSearchProviderDescriptors(ref int maxWindowSize)
        {
            var descriptors = new SearchProviderDescriptor[SearchParams.SelectedSearchProviders.Length];

            for (var i = 0; i < SearchParams.SelectedSearchProviders.Length; i++)
            {
                var provider = SearchParams.SelectedSearchProviders[i];
                var descriptor = new SearchProviderDescriptor(){SearchProvider = provider, WindowSize = provider.RequiredWindowLength};

                maxWindowSize = Math.Max(descriptor.WindowSize, maxWindowSize);

                descriptors[i] = descriptor;
            }

            return descriptors;
        }

        /// <summary>
        /// Lets every result through by default; a subclass can override it to drop results before
        /// they are yielded.
        /// </summary>
        protected virtual bool FilterResult(SearchResult searchResult)
        {
            return true;
        }

        #endregion
        #region Protected Members

        protected SearchParameters SearchParams { get; private set; }
        protected System.IO.Stream Stream { get; private set; }
        protected long StartOffset { get; private set; }

        public int Progress { get; private set; }
        #endregion
    }
}
