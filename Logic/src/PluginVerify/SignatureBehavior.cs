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

        TestPlugin,

        /// <summary>
        /// Added to Default for an installed test plugin: it is read unsigned, as it was installed.
        /// </summary>
        VendorPlugin = TestPlugin,

        /// <summary>
        /// The names callers give the default behavior, which fails on a bad signature.
        /// </summary>
        Default = FailOnBadSignature,
        Release = FailOnBadSignature,
        Throw = FailOnBadSignature,

        /// <summary>
        /// The name callers give reading a test plugin, whose signature is not checked.
        /// </summary>
        Skip = TestPlugin
    }
}
