using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models.LocationModels;
using System.Text.RegularExpressions;
using Data.Models;
using Data.Files;

namespace ContactsXref
{
    /// <summary>
    /// Names unnamed Wi-Fi locations by looking up the MAC address in their description among the
    /// known wireless networks. Call CollectMacAddresses before FindLocationCrossRefs.
    /// </summary>
    class MacAddressCrossReference
    {
        /// <summary>
        /// Keyed by the normalized BSSID; there is at most one network for each address.
        /// </summary>
        Dictionary<string, WirelessNetwork> _wirelessNetworks;

        readonly string[] WIRELESS_CONNECTION_KEYWORDS = new string[] { "wifi", "wlan", "wireless" };

        // matches a MAC address with formats like:
        //   12:34:56:78:90:FF
        //   aa-bb-cc-dd-ee-ff
        //   001122334455
        static readonly Regex MacRegEx = new Regex(@"(?:(?:[a-fA-F0-9]{2}:){5}[a-fA-F0-9]{2})|" +
            @"(?:(?:[a-fA-F0-9]{2}-){5}[a-fA-F0-9]{2})|(?:[a-fA-F0-9]{12})");

        public MacAddressCrossReference()
        {
            _wirelessNetworks = new Dictionary<string, WirelessNetwork>();
        }

        private string NormalizeMacAddress(string macAddress)
        {
            // "" signals that no address was found; it is never stored as a key, so lookups with
            // it always miss.
            if (macAddress == null)
                return "";

            // the mac might have a bunch crap before or after it. Strip that out
            var match = MacRegEx.Match(macAddress);

            if (!match.Success)
                return "";

            // Only the first MAC-like run is used, with separators removed and case folded. For
            // example, "AP 12:34:56:78:90:ff (x)" becomes "1234567890FF". A bare run of 12 hex
            // digits also matches inside a longer hex string.
            return match.Value.Replace(":", "").Replace("-", "").Trim().ToUpper();
        }

        private void AddWirelessNetwork(WirelessNetwork wirelessNetwork)
        {
            var key = NormalizeMacAddress(wirelessNetwork.BSSId.Value);

            // Networks whose BSSID has no recognizable MAC address are skipped.
            if (string.IsNullOrEmpty(key))
                return;

            // if dictionary already contains a network, check whether the new network is better than the current one
            if (_wirelessNetworks.ContainsKey(key) && !BetterEntry(wirelessNetwork, _wirelessNetworks[key]))
                return;

            // When two networks share a key and BetterEntry returns false, the one added first
            // stays.
            _wirelessNetworks[key] = wirelessNetwork;
        }

        /// <summary>
        /// Betters the entry.
        /// </summary>
        /// <param name="wn1">The wn1.</param>
        /// <param name="wn2">The wn2.</param>
        /// <returns>True if WN1 is better than WN2</returns>
        private bool BetterEntry(WirelessNetwork wn1, WirelessNetwork wn2)
        {
            // if wn1 is alive and wn2 is deleted, return true
            // this makes wn1 come before wn2, even if the network names are different, since we can't
            // do much to figure out the network name if alive network has it blank, but deleted network
            // has it)

            if (wn1.Deleted == DeletedState.Alive && wn2.Deleted == DeletedState.Deleted)
                return true;

            // if wn2 is alive and wn1 is deleted, return false
            // naturally, we don't increase wn1 if we found this to be the case

            if (wn2.Deleted == DeletedState.Alive && wn1.Deleted == DeletedState.Deleted)
                return false;
            
            // otherwise, if both networks have the same state, we check if wn1 has a network
            // name and wn2 doesn't. In this case we return true, otherwise false.

            if (wn1.Deleted == wn2.Deleted && !string.IsNullOrEmpty(wn1.SSId.Value) && string.IsNullOrEmpty(wn2.SSId.Value))
                return true;

            // Any case not covered above keeps the incumbent; this includes Unknown against Alive,
            // and two named or two unnamed networks with the same state.
            return false;
        }

        private WirelessNetwork FindMatch(string macAddress)
        {
            var key = NormalizeMacAddress(macAddress);

            // A miss, including the "" key, returns null rather than throwing.
            if (!_wirelessNetworks.TryGetValue(key, out var ssid))
                return null;

            return ssid;
        }

        public void CollectMacAddresses(IEnumerable<WirelessNetwork> networks)
        {
            foreach (var wn in networks)
            {
                AddWirelessNetwork(wn);
            }
        }

        public void FindLocationCrossRefs(IEnumerable<Location> locations)
        {
            foreach (var location in locations)
            {
                // we only fix unnamed wireless networks, obviously
                if (!string.IsNullOrEmpty(location.Name.Value) ||
                    !IsWifiNetworkLocation(location))
                    continue;

                // The location's description is expected to contain the MAC address; text around
                // it is tolerated.
                var macAddress = location.Description.Value;
                var wirelessNetwork = FindMatch(macAddress);

                // see if we found a SSID match for this MAC address
                if (wirelessNetwork == null)
                    continue;

                // The SSID is copied even if it is empty, since BetterEntry can keep an unnamed
                // network.
                location.Name.Value = wirelessNetwork.SSId.Value;
                location.Name.IsInferred = true;
            }
        }

        private bool IsWifiNetworkLocation(Location location)
        {
            // only do a comparison if category is not empty
            if (string.IsNullOrWhiteSpace(location.Category.Value))
                return false;

            // The match is a case-insensitive substring test, so a category such as "WLAN Hotspot"
            // counts.
            var category = location.Category.Value.ToLower().Trim();

            // search in known category keywords for wifi networks - if we find some, then we return true,
            // because indeed this is a wifi network
            foreach (var keyword in WIRELESS_CONNECTION_KEYWORDS)
            {
                if (category.Contains(keyword))
                    return true;
            }

            return false;
        }
    }
}
