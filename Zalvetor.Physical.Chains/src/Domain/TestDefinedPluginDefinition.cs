namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A definition of a test defined plugin. This is a plugin that is defined for testing purposes only.
    /// </summary>
    public class TestDefinedPluginDefinition : UserDefinedPluginDefinition
    {
    }
}
