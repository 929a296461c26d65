/*
 * Keeps an in-memory history of search strings per category, each optionally tied to a field name,
 * and returns it newest first. Each category maps to one list, and within each field's entries the
 * newest sits last. GetSearchStrings reads that list backwards. SaveSearchString rebuilds it so
 * the new string moves to the end, case-insensitive duplicates of it are dropped, and at most
 * MaxSavedCount entries survive for the field, or for the whole category when no field is given.
 * The history lives only in the dictionary held by the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils.Collections;

namespace WPFComponents.Services.SaveSearchEntriesService
{
    public class SavedSearchEntriesService
    {
        /// <summary>
        /// Caps the number of strings kept on each save and the number returned for an empty
        /// search.
        /// </summary>
        public const int MaxSavedCount = 20;

        /// <summary>
        /// Walks the category's list from its end, so the most recent entry comes first. A null or
        /// empty field returns every entry of the category, and any other field returns only
        /// entries with an equal FieldName. An unknown category yields nothing.
        /// </summary>
        public IEnumerable<string> GetSearchStrings(SavedSearchEntryCategory category, string field = null)
        {
            bool contains = _savedEntries.TryGetValue(category, out List<SavedSearchEntry> searchEntries);
            if (contains)
            {
                bool hasFieldName = !string.IsNullOrEmpty(field);
                for(int i = searchEntries.Count - 1; i >= 0; i--)
                {
                    SavedSearchEntry entry = searchEntries[i];
                    if(hasFieldName)
                    {
                        if(entry.FieldName == field)
                        {
                            yield return entry.SearchValue;
                        }
                    }
                    else
                    {
                        yield return entry.SearchValue;
                    }
                }
            }
        }

        /// <summary>
        /// The result is lazy: nothing is saved until the caller enumerates it, and the whole
        /// history is saved before the first entry is yielded.
        /// </summary>
        public IEnumerable<string> SaveSearchString(string searchText, SavedSearchEntryCategory category = SavedSearchEntryCategory.TableSearch, string field = null)
        {
            bool tried = _savedEntries.TryGetValue(category, out List<SavedSearchEntry> searchEntries);

            // Whitespace-only text counts as empty and is never stored.
            bool isEmpty = string.IsNullOrWhiteSpace(searchText);
            bool hasFieldName = !string.IsNullOrEmpty(field);
            //Case when search text is empty: only return saved entries
            if (isEmpty)
            {
                if (tried)
                {
                    // Pushing in list order and then popping reverses the order, so the newest
                    // entry comes out first, and popCount limits the result to the 20 most recent.
                    Stack<SavedSearchEntry> stack = new Stack<SavedSearchEntry>();
                    foreach (SavedSearchEntry entry in searchEntries)
                    {
                        if (hasFieldName)
                        {//Store only entries for field
                            if (entry.FieldName == field)
                            {
                                stack.Push(entry);
                            }
                        }
                        else
                        {//Store all entries
                            stack.Push(entry);
                        }
                    }
                    int popCount = Math.Min(stack.Count, MaxSavedCount);
                    for (int i = 0; i < popCount; i++)
                    {
                        yield return stack.Pop().SearchValue;
                    }
                }
            }
            else 
            {
                // The first non-empty save in a category creates its list holding only this entry.
                if (!tried)
                {
                    searchEntries = new List<SavedSearchEntry>()
                    {
                        new SavedSearchEntry(searchText, category, field),
                    };
                    _savedEntries.Add(category, searchEntries);
                    yield return searchText;
                }
                else
                {
                    // Entries are pushed in list order with the new entry on top, so popping
                    // returns the newest first.
                    Stack<SavedSearchEntry> restSearchValues = new Stack<SavedSearchEntry>();
                    //Get entries
                    foreach (SavedSearchEntry entry in searchEntries)
                    {
                        if (hasFieldName)
                        {//Store only entries for field
                            if (entry.FieldName == field)
                            {
                                // The comparison ignores case, so saving "abc" after "ABC" drops
                                // the old entry and keeps the new spelling.
                                if (string.Compare(entry.SearchValue, searchText, StringComparison.OrdinalIgnoreCase) != 0)
                                {//Only save entries that are not same to current
                                    restSearchValues.Push(entry);
                                }
                            }
                        }
                        else
                        {//Store all entries
                            if (string.Compare(entry.SearchValue, searchText, StringComparison.OrdinalIgnoreCase) != 0)
                            {//Only save entries that are not same to current
                                restSearchValues.Push(entry);
                            }
                        }
                    }
                    var lastEntry = new SavedSearchEntry(searchText, category, field);
                    restSearchValues.Push(lastEntry);




                    //Remove old entries changed to new
                    if (hasFieldName)
                    {
                        // With a field, only that field's part of the list is rebuilt, while a
                        // save without a field clears and rebuilds the whole category.
                        _savedEntries[category].RemoveWhere(e => e.FieldName == field);
                    }
                    else
                    {
                        _savedEntries[category].Clear();
                    }
                    //Create new entries
                    int popCount = Math.Min(restSearchValues.Count, MaxSavedCount);
                    // Each popped entry is inserted at index 0, so the top of the stack ends up
                    // last. For example, list [A,B,C] plus new N gives pops N,C,B,A and the list
                    // [A,B,C,N]. With 20 old entries plus N, only 20 are popped and the oldest is
                    // left out.
                    for (int i = 0; i < popCount; i++)
                    {
                        var entry = restSearchValues.Pop();
                        _savedEntries[category].Insert(0, entry);
                    }
                    // Reads back through GetSearchStrings, so the caller sees the rebuilt history
                    // newest first.
                    foreach (string searchValue in GetSearchStrings(category, field))
                    {
                        yield return searchValue;
                    }
                }
            }
        }

        /// <summary>
        /// One list per category, created on the first non-empty save and never removed.
        /// </summary>
        readonly Dictionary<SavedSearchEntryCategory, List<SavedSearchEntry>> _savedEntries = new Dictionary<SavedSearchEntryCategory, List<SavedSearchEntry>>();
    }

    /// <summary>
    /// One saved search: its text, category and optional field name, all set only by the
    /// constructor.
    /// </summary>
    public class SavedSearchEntry
    {
        public string SearchValue { get; private set; }
        public SavedSearchEntryCategory Category { get; private set; }
        public string FieldName { get; private set; }

        public SavedSearchEntry(string searchValue, SavedSearchEntryCategory category, string fieldName = null)
        {
            SearchValue = searchValue;
            Category = category;
            FieldName = fieldName;
        }
    }
}
