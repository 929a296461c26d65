namespace Logic.PluginVerify
{
    /// <summary>Behavior if plugin fails to verify.</summary>
    public enum SignatureBehavior
    {
        /// <summary>
        /// FailOnBadSignature is the zero member and therefore the default behavior.
        /// </summary>
        FailOnBadSignature,

        ContinueOnBadSignature,

        TestPlugin
    }
}
