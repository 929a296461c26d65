/*
 * Names cell networks from their mobile country and network codes. A static constructor turns the
 * MCC_MNC_ENTRIES table into two dictionaries, which are built once and only read afterwards. The
 * public Find methods walk a collection and pass each item to an Update method. That method fills
 * an empty call network name or cell-tower location name in place and marks it as inferred.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Data.Models;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Data.Store;


namespace ContactsXref
{
	internal class MccMncCrossReference
	{
		/// <summary>
		/// Maps each (MCC, MNC) pair to "Network (Country)" text. Repeated pairs are joined into
		/// one value.
		/// </summary>
		private static readonly Dictionary<Tuple<int, int>, string> _networkCodes;
		/// <summary>
		/// Maps each MCC to its country name, or to several names separated by "/".
		/// </summary>
		private static readonly Dictionary<int, string> _countryCodes;

		static MccMncCrossReference() {
			_networkCodes = new Dictionary<Tuple<int, int>, string>();
			_countryCodes = new Dictionary<int, string>();
			foreach(MccMncEntry mccMncEntry in MccMncEntries.MCC_MNC_ENTRIES) {
				var key = new Tuple<int, int>(mccMncEntry.MCC, mccMncEntry.MNC);
				if(!_networkCodes.ContainsKey(key)) {
					_networkCodes.Add(key, string.Format("{0} ({1})", mccMncEntry.Network, mccMncEntry.Country));
				} else {
					// There are sometimes two entries in the table for a specific MCC/MNC
					// In this case just combine the data
					_networkCodes[key] = string.Format("{0} / {1} ({2})", _networkCodes[key], mccMncEntry.Network, mccMncEntry.Country);
				}

				if(_countryCodes.ContainsKey(mccMncEntry.MCC)) {
					string currentCountryStr = _countryCodes[mccMncEntry.MCC];
					// This is a substring test. For MCC 1 with countries X, Y, then X again, the
					// result is "X/Y", and a name contained in one already stored is not appended.
					if(!currentCountryStr.Contains(mccMncEntry.Country)) {
						_countryCodes[mccMncEntry.MCC] = _countryCodes[mccMncEntry.MCC] + "/" + mccMncEntry.Country;
					}
				} else {
					_countryCodes.Add(mccMncEntry.MCC, mccMncEntry.Country);
				}
			}
		}

		/// <summary>
		/// Matches "cell tower", "celltower", "cell-tower" and the like in any case, anywhere in
		/// the category text.
		/// </summary>
		private readonly Regex CELLTOWER_CATEGORY_REGEX = new Regex("cell\\s*-?tower", RegexOptions.IgnoreCase);
		/// <summary>
		/// This match is case-sensitive and needs whitespace between the two parts. Only the first
		/// occurrence is used, so "MCC=1 MNC=2" gives the key (1,2).
		/// </summary>
		private readonly Regex CELLTOWER_DESCRIPTION_REGEX = new Regex("MCC=(\\d+)\\s+MNC=(\\d+)");

		#region MCC/MNC

		/// <summary>
		/// Each check returns early, so a location is changed only if it is unnamed, its category
		/// names a cell tower, its description parses, and the pair is in the table.
		/// </summary>
		private void UpdateLocation(Location location) {
			if(!string.IsNullOrEmpty(location.Name.Value)) {
				return;
			}

			if(!IsCellTowerLocation(location)) {
				return;
			}

			// A null description is replaced by an empty string, which fails the match instead of
			// being passed as null.
			Match descriptionMatch = CELLTOWER_DESCRIPTION_REGEX.Match(location.Description.Value ?? string.Empty);
			if(!descriptionMatch.Success) {
				return;
			}

			int mcc;
			bool success = int.TryParse(descriptionMatch.Groups[1].Value, out mcc);
			int mnc;
			// Because of &=, both numbers must parse. Digit runs too large for an int fail
			// TryParse and leave the location untouched.
			success &= int.TryParse(descriptionMatch.Groups[2].Value, out mnc);
			if(!success) {
				return;
			}

			var mccMnc = new Tuple<int, int>(mcc, mnc);
			if(!_networkCodes.ContainsKey(mccMnc)) {
				return;
			}

			location.Name.Value = _networkCodes[mccMnc];
			location.Name.IsInferred = true;
		}

		private bool IsCellTowerLocation(Location location) {
			string category = location.Category.Value;
			if(string.IsNullOrEmpty(category)) {
				return false;
			}

			return CELLTOWER_CATEGORY_REGEX.Match(category).Success;
		}

		/// <summary>
		/// An exact (MCC, MNC) match is tried first. If that fails, a known MCC alone gives
		/// "Unknown network (country)". For example, CountryCode "1" and NetworkCode "99" with no
		/// (1,99) entry still name the call from MCC 1. An unparsable NetworkCode does not block
		/// this fallback.
		/// </summary>
		private void UpdateCall(Call call) {
			if(!string.IsNullOrEmpty(call.NetworkName.Value)) {
				return;
			}

			bool mccSuccess, mncSuccess;
			int mcc = 0;
			int mnc = 0;
			if(string.IsNullOrWhiteSpace(call.CountryCode.Value)) {
				mccSuccess = false;
			} else {
				mccSuccess = int.TryParse(call.CountryCode.Value, out mcc);
			}

			if(string.IsNullOrWhiteSpace(call.NetworkCode.Value)) {
				mncSuccess = false;
			} else {
				mncSuccess = int.TryParse(call.NetworkCode.Value, out mnc);
			}

			if(mccSuccess && mncSuccess) {
				// First we'll check if we can find an MCC/MNC network name
				var mccMnc = new Tuple<int, int>(mcc, mnc);
				if(_networkCodes.ContainsKey(mccMnc)) {
					call.NetworkName.Value = _networkCodes[mccMnc];
					call.NetworkName.IsInferred = true;
					return;
				}
			}

			// If not, try to find a partial network name from mcc country code
			if(mccSuccess && _countryCodes.ContainsKey(mcc)) {
				call.NetworkName.Value = "Unknown network (" + _countryCodes[mcc] + ")";
				call.NetworkName.IsInferred = true;
			}
		}

		#endregion

		/// <summary>
		/// Each call is changed in place, and no collection is returned.
		/// </summary>
		public void FindCallMccMncCrossRefs(IEnumerable<Call> calls) {
			foreach(Call call in calls) {
				UpdateCall(call);
			}
		}

		public void FindCellTowerMccMnc(IEnumerable<Location> locations) {
			foreach(Location location in locations) {
				UpdateLocation(location);
			}
		}
	}
}
