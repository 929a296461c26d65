/*
 * Lists the sources a script execution can have, and holds the variable name for that source.
 */
namespace Plugins
{
    // Source = Shell, RunScript, UserPlugin, PAPlugin
    public enum ScriptExecutionSource
    {
        Shell, RunScript, UserPlugin, PAPlugin, Unspecified, Encrypted
    }

    public class ScriptExecutionSourceHelper
    {
        public const string ScriptExecutionSourceVariableName = "executionSource";
    }
}
