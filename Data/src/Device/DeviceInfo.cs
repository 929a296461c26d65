using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Data.Models;
using Utils.Search;
using Data.Store;
using System;

namespace Data.Device
{
	/// <summary>
	/// Stores information about the device.
	/// </summary>
	public class DeviceInfo : MetaData
	{
		/// <summary>
		/// Constructs a new device info.
		/// </summary>
		/// <param name="store">The underlying data store.</param>
		public DeviceInfo(DataStore store)
		{
			DataStore = store;
			// Each instance gets a new Guid, so two devices with identical fields still differ.
			Guid = System.Guid.NewGuid();
		}

		/// <summary>
		/// Gets the underlying database.
		/// </summary>
		public DataStore DataStore { get; private set; }

		/// <summary>
		/// Gets a unique guid for the device.
		/// </summary>
		public Guid Guid { get; private set; }

		/// <summary>
		/// Performs searching within this metadata list and
		/// returns any related metadata fields with similar values.
		/// </summary>
		public IEnumerable<SearchResult> SearchFields(SearchTerm value)
		{
			if (value != null && !string.IsNullOrWhiteSpace(value.SearchString))
			{
				foreach (MetaDataField f in this)
				{
					// The field's search runs to completion, and one SearchResult is yielded per
					// matching field, however many hits it has.
					var matches = f.Search(value).ToList();
					if (matches.Count > 0)
					{
						yield return new SearchResult(f, value);
					}
				}
			}
		}
	}
}
