using System;
using System.Collections.Generic;
using System.Linq;

using Reports.NewDocumentReport.Elements;


namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    /// reprezents set of pages and attachments and is helping to get the right page indexes
    /// </summary>
    public class PageRepo
    {
        /// <summary>
        /// Created lazily by Instance and dropped by Clear, so every caller shares one repo until
        /// Clear runs.
        /// </summary>
        private static PageRepo _instance;

        private List<PageInfo> _pages = new List<PageInfo>();

        private Dictionary<int, HashSet<string>> _bookmarks;

        #region Propperties

        /// <summary>
        /// getter instance
        /// </summary>
        public static PageRepo Instance
        {
            get
            {
                // Bookmarks are only created here and in Refresh; Clear nulls them, so the next
                // Instance call after Clear builds a fresh repo with an empty dictionary.
                return _instance ?? (_instance = new PageRepo()
                {
                    _bookmarks = new Dictionary<int, HashSet<string>>()
                });
            }
        }

        /// <summary>
        /// index pointer to actual page - in the actual status
        /// </summary>
        public int CurrentPageIndex { get; set; }

        public bool IsExport { get; set; }

        #endregion

        #region Parse field values

        /// <summary>
        /// registers the current page index with its name and group
        /// </summary>
        /// <param name="pageName">page name</param>
        /// <param name="pageGroup">page group</param>
        public void Add(string pageName, string pageGroup = "")
        {
            // Uses the shared instance's list, not this one's; the page index is taken from
            // CurrentPageIndex, so callers must move the index before adding. Duplicate indexes
            // are kept, and lookups return the first match.
            _instance._pages.Add(new PageInfo(this.CurrentPageIndex, pageName, pageGroup, ""));
        }

        /// <summary>
        /// returns page name coresponding with page index
        /// </summary>
        /// <param name="pageNumer">page index</param>
        /// <returns></returns>
        public string GetPageName(int pageNumber)
        {
            // Returns null when no page has this index, so callers can tell a missing page from an
            // empty name.
            var item = _instance._pages.FirstOrDefault(p => p.PageIndex == pageNumber);

            return item != null ? item.PageName : null;
        }

        /// <summary>
        /// Finds the page holding the bookmark id and returns its name, or an empty string when the
        /// id or page is unknown.
        /// </summary>
        public string GetPageName(string id)
        {
            if (_bookmarks.Count > 0)
            {
                // With no matching bookmark, FirstOrDefault yields a default pair with a null set,
                // so an unknown id returns an empty string.
                var match = this._bookmarks.FirstOrDefault(p => p.Value.Contains(id));

                if (match.Value == null)
                {
                    return "";
                }

                int pageIndex = match.Key;

                return this.GetPageName(pageIndex) ?? "";
            }

            return "";
        }

        public string GetPageGroup(int pageNumber)
        {
            var item = _instance._pages.FirstOrDefault(p => p.PageIndex == pageNumber);

            return item != null ? item.PageGroup : null;
        }
        #endregion

        /// <summary>
        /// Set page index to page structure element - header and content
        /// </summary>
        /// <param name="element"></param>
        public IElement SetPageIndexToElement(IElement element)
        {
            // Sets the index on the element itself first, then walks down, so a whole nested
            // structure ends up on the current page.
            element.PageIndex = this.CurrentPageIndex;

            var content = element.Content as IElement;
            var array = element as IEnumerable<IElement>;
            var iArray = content == null ? null : content as IEnumerable<IElement>;

            // A collection element is walked through its own items; only when it is not a
            // collection is its Content checked, first as a collection and then as a single
            // element.
            if (array != null)
            {
                foreach (var item in array)
                {
                    SetPageIndexToElement(item);
                }
            }
            else if (iArray != null)
            {
                foreach (var item in iArray)
                {
                    SetPageIndexToElement(item);
                }
            }
            else if (content != null)
            {
                SetPageIndexToElement(content);
            }
            return element;
        }

        #region Bookmarks

        public void AddBookmark(string bookmark, int? page = null)
        {
            if (string.IsNullOrEmpty(bookmark))
            {
                return;
            }

            // With no explicit page, the bookmark goes to the current page.
            int targetPage = page ?? this.CurrentPageIndex;

            if (this._bookmarks.ContainsKey(targetPage))
            {
                // The set ignores a bookmark already on this page; the same bookmark can still sit
                // on several pages.
                this._bookmarks[targetPage].Add(bookmark);
            }
            else
            {
                this._bookmarks.Add(targetPage, new HashSet<string>()
                {
                    bookmark
                });
            }
        }

        public void AddRangeBookmark(IEnumerable<string> bookmarks, int? page = null)
        {
            // Null and empty names are dropped; if none remain, no entry is created for the page.
            string[] nonNullBookmarks = bookmarks.Where(b => !string.IsNullOrEmpty(b)).ToArray();

            if (nonNullBookmarks.Length == 0)
            {
                return;
            }

            int targetPage = page ?? this.CurrentPageIndex;

            if (this._bookmarks.ContainsKey(targetPage))
            {
                foreach (var kvp in nonNullBookmarks)
                {
                    this._bookmarks[targetPage].Add(kvp);
                }
            }
            else
            {
                this._bookmarks.Add(targetPage, new HashSet<string>(nonNullBookmarks));
            }
        }

        #endregion

        #region Continuity

        /// <summary>
        /// Determines if the page is continued by the next page
        /// </summary>
        /// <param name="pageIndex">The index of the page whose continuity to investigate</param>
        /// <returns><value>True</value> if the page at <paramref name="pageIndex"/> is continued by the page at <paramref name="pageIndex"/> + 1, <value>False</value> otherwise</returns>
        public bool IsContinued(int pageIndex)
        {
            // A page counts as continued only when it and the next page both exist and share a
            // group; for example pages 3 and 4 both in group "A" give true for 3.
            if (!HasPage(pageIndex)) { return false; }
            if (!HasPage(pageIndex + 1)) { return false; }

            return GetPageGroup(pageIndex) == GetPageGroup(pageIndex + 1);
        }

        public bool HasPage(int pageNumber)
        {
            return _instance._pages.Any(p => p.PageIndex == pageNumber);
        }

        /// <summary>
        /// Determines whether the page at the specified index was continued by the next page
        /// </summary>
        /// <param name="pageIndex">The index of the page to inspect</param>
        /// <returns><value>True</value> if the page at <paramref name="pageIndex"/> continues onto the next page, <value>False</value> otherwise</returns>
        public bool WasContinued(int pageIndex)
        {
            // Asks whether the previous page continues into this one; for page 0 it checks page -1
            // and returns false.
            return IsContinued(pageIndex - 1);
        }

        #endregion

        public bool IsFullMailBody { get; set; }

        public bool IsSplitted { get; set; }

        public bool IsCarved { get; set; }

        public string RootFileName { get; set; }

        #region Statics

        public static void Clear()
        {
            if (_instance != null)
            {
                if (_instance._pages != null)
                {
                    _instance._pages.Clear();
                    // After Clear the old object has null collections, so any kept reference to it
                    // will fail; get a new one from Instance.
                    _instance._pages = null;
                }

                if (_instance._bookmarks != null)
                {
                    _instance._bookmarks.Clear();
                    _instance._bookmarks = null;
                }

                _instance = null;
            }
        }

        public static void Refresh(bool isExport = false)
        {
            // Empties the existing instance in place instead of replacing it, so references taken
            // earlier stay usable.
            if (_instance != null)
            {
                _instance._pages.Clear();
                _instance.CurrentPageIndex = 0;
                _instance._bookmarks = new Dictionary<int, HashSet<string>>();
            }

            // Creates the instance if it did not exist, so the export flag is always set.
            PageRepo.Instance.IsExport = isExport;
        }

        #endregion

    }

    public class PageInfo
    {
        public int PageIndex { get; private set; }

        public string PageName { get; private set; }

        public string PageTarget { get; private set; }

        /// <summary>
        /// reprezents sequence of pages of one document
        /// </summary>
        public string PageGroup { get; private set; }

        public PageInfo(int pageIndex, string pageName, string pageGroup, string pageTarget = "")
        {
            PageIndex = pageIndex;
            PageName = pageName;
            PageGroup = pageGroup;
            PageTarget = pageTarget;
        }
    }
}
