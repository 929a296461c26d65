namespace Data.Store
{
    /// <summary>
    /// Tells whether manually added evidence came from a camera or a phone.
    /// </summary>
    public enum ManualEvidenceType
    {
        Camera,
        Phone
    }
}
