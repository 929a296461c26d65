namespace Data.Files
{

    /// <summary>
    /// Outcome of verifying a value against its source data.
    /// </summary>
    public enum VerificationState
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Success = Verified,
        Ok = Verified,
        Verified = 0,
        OrignoalHashExsitsButNotCalculated = HoldsDataButNotCalculated,
        HasDataButNotCalculated = HoldsDataButNotCalculated,
        HoldsDataButNotCalculated = 1,
        CanNotVerifyNoTestValue = NoSourceValues,
        OsNotCalculated = NoSourceValues,
        NoSourceValues = 2,
        CalculatedNoSourceValues,
        HasCalculatedHashValueButNoSource = CalculatedNoSourceValues,
        Failure = FailureInCalculation,
        FailedCalculatingHashValue = FailureInCalculation,
        FailureInCalculation = 4,
        Tampered = BadVerification,
        BadVerfication = BadVerification,
        BadVerification = 5,
        VerificationStatusBad = BadVerification,

        /// <summary>
        /// Not verified yet.
        /// </summary>
        Unknown = 6,

        /// <summary>
        /// Values to verify against exist, but the data they cover is not held.
        /// </summary>
        CanNotVerifyTestValueButDoesNotHoldData,

        /// <summary>
        /// Only part of the data could be read for verifying.
        /// </summary>
        HasDataPartialyAccessed,

        /// <summary>
        /// The verification was stopped before it ended.
        /// </summary>
        Cancelled,
        FailedVerification = BadVerification,
        Failed = BadVerification
    }

    /// <summary>
    /// Low is 0, so an unset value reads as Low.
    /// </summary>
    public enum DecodingConfidence
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        None = Low,

        /// <summary>
        /// No DecodingConfidence is low.
        /// </summary>
        Low = 0,

        /// <summary>
        /// Decoding status was High but then changed.
        /// </summary>
        High,

        /// <summary>
        /// Kept by a check that weighed whether the decoded item is real.
        /// </summary>
        Possible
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
        Deleted,

        None = Unknown,
        Alive = Intact
    }
}
