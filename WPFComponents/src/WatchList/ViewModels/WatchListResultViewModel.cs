/*
 * Wraps one SearchResult for display, together with the watch list it came from and the match
 * flags and colour to show it with. The settings are plain properties filled by whoever creates
 * the object, while Type, SearchTerm and MatchesCount are read live from Result, so Result must be
 * set before those are read.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Data.Files;
using Data.Models;
using Data.Tags;
using ViewModels;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListResultViewModel
    {

        public Guid WatchListId { get; set; }

        public string WatchListName { get; set; }

        public SearchResult Result { get; set; }

        public bool MatchCase { get; set; }

        public bool WholeWord { get; set; }

        public Color MatchColor { get; set; }

        public string Type
        {
            get
            {
                return GetPluralName();
            }
        }

        /// <summary>
        /// this method returns the name of the Result Item's type
        /// if the type is media,  a sub type will be returned (image/audio/video)
        /// </summary>
        private string GetPluralName()
        {
            // Node items are named by the localized media name of their first tag. A node with no
            // tags passes null on, from FirstOrDefault.
            if (Result.Item is Node)
            {
                string firstTag = ((Node)Result.Item).Tags.FirstOrDefault();
                return MediaTags.GetLocalizedName(firstTag);
            }

            return ViewModelService.GetPluralName(Result.Item.GetType());
        }

        public string SearchTerm { get { return Result.SearchTerm.SearchString; } }

        public int MatchesCount { get { return Result.Matches.Count; } }
    }
}
