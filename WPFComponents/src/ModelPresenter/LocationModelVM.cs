/*
 * Wraps a Location model for WPF display and derives a LocationCategories value from the model's
 * category text once, at construction. Both constructors pass the model to the ModelVM base and
 * then call SetCategory. SetCategory lowercases the text, matches it against a fixed set of names
 * and stores the result through the Category property, so change notification fires. Unrecognized
 * non-blank text maps to Unknown and is written to the debug log.
 */
using Data;
using Data.Models.LocationModels;
using Services.Logger;
using System;
using System.ComponentModel;
using System.Windows;

namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// location model view model, encapsulates the location model and a categorized location visual property
    /// </summary>
    public class LocationModelVM : ModelVM
    {
        #region ctor

        public LocationModelVM(Location model)
            : base(model)
        {
            // Runs after the base constructor has already received the model, so the category is
            // set before the instance is handed out.
            SetCategory(model);
        }

        public LocationModelVM(Location model, int index)
            : base(model, index)
        {
            SetCategory(model);
        }

        private void SetCategory(Location model)
        {
            LocationCategories category;

            // Null category text becomes empty, which reaches the default case as Unknown without
            // logging. Matching is case-insensitive only through ToLower, so "Cell Towers" maps to
            // CellTower, but surrounding spaces still miss.
            string modelCategory = model.Category.Value != null ? model.Category.Value.ToLower() : string.Empty;

            switch (modelCategory)
            {
                case "cell towers":
                    category = LocationCategories.CellTower;
                    break;

                case "wifi networks":
                    category = LocationCategories.WifiNetwork;
                    break;

                case "media locations":
                    category = LocationCategories.Media;
                    break;

                case "favorite locations":
                    category = LocationCategories.Favorite;
                    break;
                case "home":
                    category = LocationCategories.Home;
                    break;
                case "tomtom":
                    category = LocationCategories.TomTom;
                    break;
                case "foursquare":
                    category = LocationCategories.Foursquare;
                    break;
                case "harvested locations":
                    category = LocationCategories.Harvested;
                    break;
                case "entered locations":
                    category = LocationCategories.Entered;
                    break;
                case "gps fixs":
                    category = LocationCategories.GpsFix;
                    break;
                case "recent locations":
                    category = LocationCategories.Recent;
                    break;
                case "reminder locations":
                    category = LocationCategories.Reminder;
                    break;
                // The short and long spellings both map to Frequent.
                case "frequent":
				case "frequent locations":
                   category = LocationCategories.Frequent;
                    break;

                default:
                    category = LocationCategories.Unknown;
					// Blank or whitespace-only text is silently Unknown; only a real unmatched
					// name such as "parking" is logged.
					if (!string.IsNullOrWhiteSpace(modelCategory))
					{
						ServiceLog.Debug("*** Missing location type - {0}", modelCategory);
					}
                    break;
            }

            Category = category;
        }

        #endregion ctor

        #region properties

        private LocationCategories _category;

        /// <summary>
        /// location mode category
        /// </summary>
        public LocationCategories Category
        {
            get { return _category; }
            set
            {
                // Raises PropertyChanged only on an actual change. Since _category starts at the
                // enum's default value, a first assignment equal to that default raises no event.
                if (_category != value)
                {
                    _category = value;
                    OnPropertyChanged("Category");
                }
            }
        }
		#endregion properties

    }
}
