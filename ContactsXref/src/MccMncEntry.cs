/*
 * Holds one table row: a country and network with their MCC and MNC codes.
 */
namespace ContactsXref
{
	internal struct MccMncEntry
	{
		public string Country { get; set; }
		public string Network { get; set; }
		public int MCC { get; set; }
		public int MNC { get; set; }
	}
}
