/*
 * Turns a list of source events into display rows for a binding. Each row is a tuple holding a
 * localized name with the event count, plus flags for incoming, outgoing and deleted events. There
 * is one row per owner model type, and instant messages are split further by source application.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Common.Resources;
using Data;
using Data.Models;
using Utils.Collections;

namespace WPFComponents.Utils.Converters
{
    public class EventsToNamesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a List<SourceEvent> gives an empty list rather than null.
            List<SourceEvent> events = value as List<SourceEvent>;
            //Collections ByModel is (string, hasIncoming, hasOutgoing, hasDeleted);
            List<Tuple<string, bool, bool, bool>> namesList = new List<Tuple<string, bool, bool, bool>>();
            if (events == null)
            {
                return namesList;
            }
            // GroupBy keeps the order in which each owner type first appears.
            foreach (var subGroup in events.GroupBy(s => s.Owner.GetType()))
            {
                string name;
                int eventsCount;
                if (subGroup.Key == typeof(InstantMessage))
                {
                    //Check all IM with SourceApplication
                    foreach(var ims in subGroup.GroupBy(i => ((InstantMessage)i.Owner).SourceApplication.Value))
                    {
                        eventsCount = ims.Count();
                        // Messages with no application name fall back to the localized
                        // instant-message label. For example, three events from an app key X give
                        // "X (3)".
                        var appName = string.IsNullOrEmpty(ims.Key) ? ResourceService.GetString("Model_InstantMessage") : ims.Key;
                        name = $"{appName} ({eventsCount})";
                        var hasIncoming = ims.Any(e => e.Direction == EventDirection.In);
                        var hasOutgoing = ims.Any(e => e.Direction == EventDirection.Out);
                        var hasDeleted = ims.Any(e => e.Direction == EventDirection.Deleted);
                        namesList.Add(new Tuple<string, bool, bool, bool>(name, hasIncoming, hasOutgoing, hasDeleted));
                    }
                    // Skips the shared flag code below, since each application group has already
                    // added its own row.
                    continue;
                }
                else
                {
                    eventsCount = subGroup.Count();
                    // For other types the label is the Model_ resource for the type name followed
                    // by the count, for example "(2)".
                    name = $"{ResourceService.GetString($"Model_{subGroup.Key.Name}")} ({eventsCount})";
                }
                bool hasIncomingEvents = subGroup.Any(e => e.Direction == EventDirection.In);
                bool hasOutgoingEvents = subGroup.Any(e => e.Direction == EventDirection.Out);
                bool hasDeletedEvents = subGroup.Any(e => e.Direction == EventDirection.Deleted);
                namesList.Add(new Tuple<string, bool, bool, bool>(name, hasIncomingEvents, hasOutgoingEvents, hasDeletedEvents));
            }
            return namesList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
