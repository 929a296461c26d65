using System.IO;
using Components.PluginStatus;
using Xunit;
using Zalvetor.Physical.Chains.Domain;

namespace Components.Tests
{
    public class PluginStatusTests
    {
        private static VerifyState StateOf(PluginDefinition plugin)
        {
            using (var control = new PluginStatusControl())
            {
                control.Plugin = plugin;
                return control.VerifyState;
            }
        }

        [Fact]
        public void BuiltInAndTestPlugins_AreNotVerified_AndAPackageThatFailsVerificationIsBad()
        {
            Assert.Equal(VerifyState.Internal, StateOf(new NativePluginDefinition { Name = "Calls", Author = "Lab", Version = "1.0" }));
            Assert.Equal(VerifyState.Development, StateOf(new TestDefinedPluginDefinition { Name = "Draft", PackagePath = "missing.plugin" }));

            var junk = Path.GetTempFileName();
            try
            {
                File.WriteAllText(junk, "not a signed package");
                Assert.Equal(VerifyState.Bad, StateOf(new UserDefinedPluginDefinition { Name = "Mine", PackagePath = junk }));
            }
            finally
            {
                File.Delete(junk);
            }
            Assert.Equal(VerifyState.Bad, StateOf(new UserDefinedPluginDefinition { Name = "Gone", PackagePath = junk }));
        }
    }
}
