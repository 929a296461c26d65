namespace Logic.PluginVerify
{
    /// <summary>
    /// The default value is FailedToVerify, which is not the same as GoodSignature or BadSignature.
    /// </summary>
    public enum VerifyResult
    {
        /// <summary>Failed to check signature.</summary>
        FailedToVerify,

        /// <summary>Valid signature.</summary>
        GoodSignature,

        /// <summary>InValid Signature.</summary>
        BadSignature
    }
}
