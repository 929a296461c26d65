using System;
using Zalvetor.Common.Services.Common.Ufd;

namespace Data.Files
{
    /// <summary>
    /// One hash of an extraction image: the value the extraction recorded and the value
    /// calculated here.
    /// </summary>
    public class ImageHash
    {
        public ImageHash(HashFunction hashFunc, string sourceHashValue)
        {
            HashFunc = hashFunc;
            SourceHashValue = sourceHashValue;
        }

        public HashFunction HashFunc { get; private set; }

        public string SourceHashValue { get; private set; }

        public string CalculatedHashValue { get; set; }

        /// <summary>
        /// Verified when both values agree (hex digits in any case), bad when they differ.
        /// </summary>
        public VerificationState VerificationStatus
        {
            get
            {
                bool hasSource = !string.IsNullOrEmpty(SourceHashValue);
                bool hasCalculated = !string.IsNullOrEmpty(CalculatedHashValue);
                if (hasSource && hasCalculated)
                    return string.Equals(SourceHashValue.Trim(), CalculatedHashValue.Trim(), StringComparison.OrdinalIgnoreCase)
                        ? VerificationState.Verified
                        : VerificationState.BadVerification;
                if (hasCalculated)
                    return VerificationState.CalculatedNoSourceValues;
                return hasSource ? VerificationState.HoldsDataButNotCalculated : VerificationState.NoSourceValues;
            }
        }
    }
}
