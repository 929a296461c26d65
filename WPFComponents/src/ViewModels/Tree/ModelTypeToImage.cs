using Services.Logger;


namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Maps a record type name to a 16-pixel tree icon URI.
    /// </summary>
    public static class ModelTypeToImage
    {
        public static string GetSmallIconUri(string type)
        {
            // Matching is exact and case-sensitive; any unlisted type, null included, gets the
            // unknown icon and a logged warning.
            switch (type)
            {
                case "ApplicationUsage":
                    return "pack://application:,,,/WPFComponents;component/Resources/application_usage_16.png";
                case "InstalledApplication":
                    return "pack://application:,,,/WPFComponents;component/Resources/installedapp16.png";
                case "IPConnection":
                    return "pack://application:,,,/WPFComponents;component/Resources/ipconnection_16.png";
                case "Note":
                    return "pack://application:,,,/WPFComponents;component/Resources/note_16.png";
                case "DictionaryWord":
                    return "pack://application:,,,/WPFComponents;component/Resources/dictionary_word_16.png";
                case "VisitedPage":
                    return "pack://application:,,,/WPFComponents;component/Resources/visited_pages_16.png";
                case "Voicemail":
                    return "pack://application:,,,/WPFComponents;component/Resources/voicemail_16.png";
                case "SMS":
                    return "pack://application:,,,/WPFComponents;component/Resources/sms.png";
                case "MMS":
                    return "pack://application:,,,/WPFComponents;component/Resources/mms_16.png";
                case "Map":
                    return "pack://application:,,,/WPFComponents;component/Resources/Map16.png";
                case "Call":
                    return "pack://application:,,,/WPFComponents;component/Resources/CallLog.png";
                case "Email":
                    return "pack://application:,,,/WPFComponents;component/Resources/email.png";
                case "CalendarEntry":
                    return "pack://application:,,,/WPFComponents;component/Resources/calendar_16.png";
                case "Chat":
                    return "pack://application:,,,/WPFComponents;component/Resources/chat_16.png";
                case "Contact":
                    return "pack://application:,,,/WPFComponents;component/Resources/Phonebook.png";
                case "Cookie":
                    return "pack://application:,,,/WPFComponents;component/Resources/cookies_16.png";
                case "Password":
                    return "pack://application:,,,/WPFComponents;component/Resources/password_16.png";
                case "SearchedItem":
                    return "pack://application:,,,/WPFComponents;component/Resources/SearchedItem.png";
                case "UserAccount":
                    return "pack://application:,,,/WPFComponents;component/Resources/useraccount16.png";
                case "Location":
                    return "pack://application:,,,/WPFComponents;component/Resources/location_16.png";
                case "Coordinate":
                    return "pack://application:,,,/WPFComponents;component/Resources/coordinate_16.png";
                case "Journey":
                    return "pack://application:,,,/WPFComponents;component/Resources/journey_16.png";
                case "WebBookmark":
                    return "pack://application:,,,/WPFComponents;component/Resources/bookmark.png";
                case "WirelessNetwork":
                    return "pack://application:,,,/WPFComponents;component/Resources/wireless_network_16.png";
                case "BluetoothDevice":
                    return "pack://application:,,,/WPFComponents;component/Resources/bluetooth_16.png";
                case "PoweringEvent":
                    return "pack://application:,,,/WPFComponents;component/Resources/power_16.png";
                case "MobileCard":
                    return "pack://application:,,,/WPFComponents;component/Resources/MobileCard_16.png";
                default:
                    ServiceLog.Warning("--------------------------------------Missing Model icon for tree: {0}", type);
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Unknown.png";
            }
        }
    }
}
