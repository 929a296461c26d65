using Zalvetor.Logger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using WPFComponents.WatchList.ViewModels;
using Utils.Types;

namespace WPFComponents.WatchList.Utils
{
    /// <summary>
    /// Helpers for writing/reading Watch Lists to/from CSV
    /// </summary>
    public static class CsvHelper
    {
        #region Nested Types

        /// <summary>
        /// Adds extra help for converting to and from a CSV structure
        /// </summary>
        /// <remarks>
        /// Watch List CSV structure: 
        /// -------------
        /// Last Update Timestamp (dd/MM/yyyy HH:mm:ss) | WatchListsId | WatchListName | WatchListDescription | IsLoadAutomatic | SelectedViews | Entry1 | Entry2 | Entry3 | ...
        ///
        ///Single Entry CSV structure:
        ///-----------------
        ///IsFindWholeWord| IsMatchCase | ColorHex | EntryValue
        /// </remarks>
        public class CsvWatchListContent : List<string>
        {
            #region Constructor

            public CsvWatchListContent()
                : base(new List<string>())
            {
            }

            /// <summary>
            /// Fields are added in the order TranslateToWatchList reads them by index: timestamp,
            /// id, name, description, Y/N flag, views, then one item per entry. Changing this order
            /// breaks loading.
            /// </summary>
            public CsvWatchListContent(WatchListViewModel watchList)
            {
                // A fixed format with en-us culture keeps '/' and ':' literal whatever the user's
                // culture. It matches the parse in TranslateToWatchList.
                Add(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", new CultureInfo("en-us")));
                Add(watchList.Id.ToString());
                Add(watchList.Name);
                Add(Escape(watchList.Description));
                Add(watchList.IsLoadAutomatic ? "Y" : "N");

                //SELECTED VIEWS
                List<string> selectedTags = new List<string>();
                foreach (var dataType in watchList.SelectedViewsTree)
                {
                    IEnumerable<string> selectedTagFlat = TreeDataTypeNodeVM.GetSelectedTagsWithinTree(dataType);
                    if (selectedTagFlat.Count() > 0)
                        selectedTags.AddRange(selectedTagFlat);
                }
                string selectedTagsStr = string.Join(",", selectedTags);
                Add(selectedTagsStr);

                foreach (WatchListEntry entry in watchList.Entries)
                {
                    // Entry fields are separated by a double quote, with the escaped value last so
                    // that any quotes it holds can be rebuilt on load.
                    string stringEntry = string.Join(QUOTE,
                        entry.FindWholeWordOnly ? "Y" : "N",
                        entry.MatchCase ? "Y" : "N",
                        ColorTranslateHelper.ColorToHexString(entry.MatchColor),
                        Escape(entry.EntryValue));
                    Add(stringEntry);
                }
            }

            #endregion Constructor

            #region Methods

            public WatchListViewModel TranslateToWatchList()
            {
                string[] tranlatedWatchList = ToArray();

                DateTimeOffset creationDate;
                // An unreadable timestamp falls back to now instead of failing the load.
                if (!DateTimeOffset.TryParseExact(tranlatedWatchList[0], "dd/MM/yyyy HH:mm:ss", new CultureInfo("en-us"), DateTimeStyles.None, out creationDate))
                    creationDate = DateTimeOffset.Now;
                // A malformed id throws here. ReadFromFile then reads the file as one term per
                // line.
                Guid id = new Guid(tranlatedWatchList[1]);
                string name = tranlatedWatchList[2];
                int countDescriptions = 1;
                string description = Unescape(tranlatedWatchList[3]);
                // countDescriptions ends at 0, so the flag, views and first entry sit at indices
                // 4, 5 and 6.
                countDescriptions--;
                bool isLoadAutomatic = tranlatedWatchList[4 + countDescriptions] == "Y";

                //SELECTED VIEWS
                List<TreeDataTypeNodeVM> selectedViews = TreeDataTypeNodeVM.CreateNewWatchListTypeTree();
                string[] selectedTags = tranlatedWatchList[5 + countDescriptions].Split(',');
                if (selectedTags.Any())
                {
                    foreach (TreeDataTypeNodeVM data in selectedViews)
                    {
                        data.SetTagsChecked(selectedTags);
                    }
                }

                ObservableCollection<WatchListEntry> entries = new ObservableCollection<WatchListEntry>();
                for (int i = 6 + countDescriptions; i < tranlatedWatchList.Count(); i++)
                {
                    string[] splits = tranlatedWatchList[i].Split(QUOTE.ToCharArray());
                    bool isFindWholeWord = splits[0] == "Y";
                    bool isMatchCase = splits[1] == "Y";
                    // Rejoining the splits after the colour restores any quotes inside the value.
                    // Example: the line N"Y"#ff0000""a,b" splits into N, Y, #ff0000, "", a,b and
                    // ""; the tail rejoins to "a,b" and Unescape gives a,b.
                    WatchListEntry entry = new WatchListEntry(Unescape(string.Join(QUOTE, splits.Skip(3))), 
                        ColorTranslateHelper.HexStringToColor(splits[2]), isMatchCase, isFindWholeWord);
                    entries.Add(entry);
                }

                WatchListViewModel watchList = new WatchListViewModel(true)
                {
                    Entries = entries,
                    CreationDate = new TimeStamp(creationDate),
                    IsLoadAutomatic = isLoadAutomatic,
                    Id = id,
                    SelectedViewsTree = selectedViews,
                    Name = name,
                    Description = description
                };

                watchList.SelectedEntry = entries.FirstOrDefault();
                watchList.ResetFlags();

                return watchList;
            }

            private static bool IsFirstDescriptionLine(string value)
            {
                int countOfLeadingQuotes = 0;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != '\"')
                        break;

                    countOfLeadingQuotes++;
                }

                return countOfLeadingQuotes > 0 &&
                       countOfLeadingQuotes % 2 == 1;
            }

            private static bool IsLastDescriptionLine(string value)
            {
                int countOfTrailingQuotes = 0;
                for (int i = value.Length - 1; i >= 0; i--)
                {
                    if (value[i] != '\"')
                        break;

                    countOfTrailingQuotes++;
                }

                return countOfTrailingQuotes > 0 &&
                       countOfTrailingQuotes % 2 == 1;
            }

            #endregion Methods
        }

        #endregion Nested Types

        #region Fields

        private const string QUOTE = "\"";
        private const string ESCAPED_QUOTE = "\"\"";
        private static readonly char[] CHARACTERS_THAT_MUST_BE_QUOTED = { ',', '\"', '\n' };

        #endregion Fields

        #region Methods
        /// <summary>
        /// Creates a CSV-formatted document from a <see cref="WatchListViewModel"/>
        /// </summary>
        /// <param name="filePath">Save location for document</param>
        /// <param name="watchList"><see cref="WatchListViewModel"/> to turn into CSV</param>
        public static void WriteToFile(string filePath, WatchListViewModel watchList)
        {
            // The file is overwritten, not appended, and written as UTF-8.
            using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                CsvWatchListContent csv = new CsvWatchListContent(watchList);
                foreach (string line in csv)
                {
                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Creates a <see cref="WatchListViewModel"/> from a CSV document
        /// </summary>
        /// <param name="filePath">Document location on disk</param>
        /// <returns><see cref="WatchListViewModel"/> generated from document's contents</returns>
        public static WatchListViewModel ReadFromFile(string filePath)
        {
            // Any failure in structured parsing falls through to the catch, such as too few lines,
            // a bad id or a bad colour.
            try
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    // Store the lines read from file
                    CsvWatchListContent content = new CsvWatchListContent();
                    // On Windows, WriteLine ends each line with "\r\n". Splitting only on "\r\n"
                    // keeps a lone "\n" inside a value on its own line.
                    content.AddRange(reader.ReadToEnd().Split(new string[] { "\r\n" }, StringSplitOptions.None));

                    // The final line break leaves an empty last element. Split always returns at
                    // least one element, so Last never throws here.
                    if (content.Last() == string.Empty)
                    {
                        content.RemoveAt(content.Count - 1);
                    }
                    return content.TranslateToWatchList();
                }
            }
            catch (Exception ex)
            {
                // Assume this document isn't following the correct format, 
                // with its first line being the header. Attempt to load
                // as a simple document where each line is a new Watch List Entry
                LoggerService.WriteInfo("Couldn't read watch list from " + filePath + ". Attempting to read entry per line.");
                LoggerService.WriteError(ex);
                // Exceptions from this re-read are not caught and reach the caller.
                string[] content = File.ReadAllLines(filePath);
                WatchListViewModel watchListVM = new WatchListViewModel(false);
                foreach (string line in content)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;

                    // Plain-text terms get red highlighting with both matching options off. Blank
                    // lines are skipped.
                    WatchListEntry newEntry = new WatchListEntry(line, Colors.Red, false, false);
                    watchListVM.Entries.Add(newEntry);
                }

                watchListVM.SelectedEntry = watchListVM.Entries.FirstOrDefault();
                watchListVM.ResetFlags();
                return watchListVM;
            }
        }

        /// <summary>
        /// Escapes component CSV parts if needed
        /// Based on http://www.cockos.com/wiki/index.php/CsvFileFormat#See_Also
        /// </summary>
        /// <param name="s">Value to escape</param>
        /// <returns></returns>
        public static string Escape(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            if (s.Contains(QUOTE))
                s = s.Replace(QUOTE, ESCAPED_QUOTE);

            // Our header line doesn't allow for new lines, so we assume that all new lines
            // start with new entries.
            // This fails in the case of "\n" within a description or value; however, we
            // can't know if that's the intention of the author or the format failing 

            if (s.IndexOfAny(CHARACTERS_THAT_MUST_BE_QUOTED) > -1)
                s = QUOTE + s + QUOTE;

            // This runs after quoting so that a "\r\n" in the value cannot break it across lines
            // when read back, since lines are split on "\r\n".
            s = s.Replace("\r\n", "\n");

            return s;
        }

        /// <summary>
        /// Cleans up string values that may have been escaped for use in a CSV document
        /// Based on http://www.cockos.com/wiki/index.php/CsvFileFormat#See_Also
        /// </summary>
        /// <param name="s">Value to unescape</param>
        /// <returns></returns>
        public static string Unescape(string s)
        {
            // Only fully quoted values are unwrapped, and the doubled quotes inside them then
            // become single ones. Example: "say ""hi""" gives say "hi".
            if (s.StartsWith(QUOTE) && s.EndsWith(QUOTE))
            {
                s = s.Substring(1, s.Length - 2);

                if (s.Contains(ESCAPED_QUOTE))
                    s = s.Replace(ESCAPED_QUOTE, QUOTE);
            }

            return s;
        }
        #endregion Methods
    }
}
