namespace ContactsXref {


    /// <summary>
    /// The mobile country code and mobile network codes table, representing all registered carriers.
    /// </summary>
    static partial class MccMncEntries {

        /// <summary>
        /// All the entries in the <see cref="MccMncEntry"/> table.
        /// </summary>
        public static readonly MccMncEntry[] MCC_MNC_ENTRIES;

    }


}
