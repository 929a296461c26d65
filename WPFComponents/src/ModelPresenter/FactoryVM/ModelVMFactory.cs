/*
 * Wraps data models in view models for the presenter, choosing the view model class from each
 * model's runtime type. WrapModel checks the types in a fixed order and falls back to the plain
 * ModelVM. The collection methods walk a non-generic list and cast every item to Model, so a
 * non-Model item makes the cast throw. They number the results from 1 in enumeration order.
 * WrapModels sends Location collections to the dedicated location wrapper and everything else
 * through WrapModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using WPFComponents.ModelPresenter.Chat;

namespace WPFComponents.ModelPresenter.FactoryVM
{
    public static class ModelVMFactory
    {
        public static ModelVM WrapModel(Model model)
        {
            // Order matters: a model that passes an earlier check never reaches a later one, so it
            // gets the earlier view model.
            if (model is Location)
            {
                return new LocationModelVM((Location)model);
            }
            if (model is Data.Models.Chat)
            {
                return new ChatModelVM(model);
            }
            if (model is Contact)
            {
                return new ContactModelVM(model);
            }
            if (model is HexBookmark)
            {
                return new HexBookmarkVM(model as HexBookmark);
            }
            if (model is Organization)
            {
                return new OrganizationVM(model);
            }
            if (model is ContactEntry)
            {
                return new ContactEntryVM(model);
            }
            if (model is Data.Models.Party)
            {
                return new PartyVM(model);
            }
            if (model is StreetAddress)
            {
                return new StreetAddressVM(model);
            }
            return new ModelVM(model);
        }

        public static IList<ModelVM> WrapModels(IList modelCollection, Type modeType)
        {
            var sw = new Stopwatch();
            sw.Start();
            IList<ModelVM> wrapModels = null;
            // Only an exact match on typeof(Location) takes this path. Any other type goes through
            // WrapBaseModels, where WrapModel still gives a LocationModelVM for each Location
            // item.
            if (modeType == typeof(Location))
            {
                wrapModels = WrapLocationModels(modelCollection).Cast<ModelVM>().ToList();
            }

            // wrapModels is still null here whenever modeType was not Location.
            if (wrapModels == null)
                wrapModels = WrapBaseModels(modelCollection);

            sw.Stop();
            return wrapModels;
        }

        public static IList<TimeLineModelVM> WrapTimelineModels(IList<Model> modelCollection)
        {
            // Index starts at 1, so three models get indices 1, 2 and 3.
            int i = 1;
            List<TimeLineModelVM> items = new List<TimeLineModelVM>();
            foreach (Model model in modelCollection)
            {
                items.Add(new TimeLineModelVM(model) { Index = i++ });
            }
            return items;
        }

        public static IList<ModelVM> WrapBaseModels(IEnumerable modelCollection)
        {
            int i = 1;
            List<ModelVM> items = new List<ModelVM>();
            foreach (Model model in modelCollection)
            {
                var modelVM = WrapModel(model);
                modelVM.Index = i++;
                items.Add(modelVM);
            }

            return items;
        }

        public static IList<ConversationItem> WrapConversationModels(IEnumerable modelCollection)
        {
            int i = 1;
            var items = new List<ConversationItem>();
            foreach (Model model in modelCollection)
            {
                items.Add(new ConversationItem(model) { Index = i++ });
            }
            return items;
        }

        public static IList<LocationModelVM> WrapLocationModels(IEnumerable modelCollection)
        {
            int i = 1;
            var items = new List<LocationModelVM>();
            foreach (Model model in modelCollection)
            {
                // Here the index is passed to the constructor instead of the Index property. An
                // item that is not a Location reaches the constructor as null through the as cast.
                items.Add(new LocationModelVM(model as Location, i++));
            }
            return items;
        }
    }
}
