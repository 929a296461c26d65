/*
 * Carries a search string and its results to event handlers, with a flag set when the results were
 * built from one result.
 */
using System;
using System.Collections.Generic;
using Data.Models;

namespace WPFComponents.GlobalSearchBox
{
    public class SearchResultEventArgs : EventArgs
    {
        public SearchResultEventArgs(string searchString, IEnumerable<SearchResult> results)
        {
            SearchString = searchString;
            Results = results;
            SingleResult = false;
        }

        /// <summary>
        /// The chained constructor runs first and sets SingleResult to false, so this body sets it
        /// back to true after the result is wrapped in a one-element array.
        /// </summary>
        public SearchResultEventArgs(string searchString, SearchResult result) : this (searchString, new[] { result})
        {
            SingleResult = true;
        }

        public string SearchString { get; private set; }
        public IEnumerable<SearchResult> Results { get; private set; }
        public bool SingleResult { get; private set; }
    }
}
