namespace Data.Files
{

    /// <summary>
    /// Outcome of verifying a value against its source data.
    /// </summary>
    public enum VerificationState
    {
        Verified, 
        HoldsDataButNotCalculated,
        NoSourceValues, 
        CalculatedNoSourceValues,
        FailureInCalculation,
        BadVerification
    }

    /// <summary>
    /// Low is 0, so an unset value reads as Low.
    /// </summary>
    public enum DecodingConfidence
    {
        /// <summary>
        /// No DecodingConfidence is low.
        /// </summary>
        Low,

        /// <summary>
        /// Decoding status was High but then changed.
        /// </summary>
        High
    }

    /// <summary>
    /// Unknown is 0, so an unset value reads as Unknown, not Intact.
    /// </summary>
    public enum DeletedState
    {
        /// <summary>
        /// The state of the item is not known
        /// </summary>
        Unknown,

        /// <summary>
        /// The item is not deleted.
        /// </summary>
        Intact,

        /// <summary>
        /// The item is deleted.
        /// </summary>
        Deleted
    }
}
