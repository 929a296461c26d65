namespace Data.Store
{
    /// <summary>
    /// Tells whether manually added evidence came from a camera or a phone.
    /// </summary>
    public enum ManualEvidenceType
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        photo = Camera,
        Camera = 0,
        infoNotes = Phone,
        Phone = 1,
        PhotoPhone = Phone,

        /// <summary>
        /// Evidence collected from physical media.
        /// </summary>
        Physical = 2,
        EvidenceMedia = Physical,

        /// <summary>
        /// Evidence collected from a cloud account.
        /// </summary>
        Cloud = 3
    }
}
