using System;
using System.IO;
using Data;
using Data.Core;
using Data.Models.ContactModels;
using Logic.Services.Plugins;
using Microsoft.Practices.Prism.Events;
using Plugins;
using Plugins.Data;
using Services.Python;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains.Domain;

namespace Logic.Tests
{
    [Collection("Program")]
    public class PythonPluginTests
    {
        private const string CountContacts =
            "import clr\n" +
            "clr.AddReference('Data')\n" +
            "from Data.Models.ContactModels import Contact\n" +
            "import physical\n" +
            "physical.params['contacts'] = len(physical.ds.Models[Contact])\n";

        [Fact]
        public void APlugInRunOnTwoProjectsAndAScriptImportPhysicalAndCountTheContactsOfTheLoadedStore()
        {
            // PluginsService points the Python path at the Plugins folder of the run folder, here the
            // program's output (ProgramFolder).
            PluginsService.Initialize();
            Assert.True(File.Exists(Path.Combine(PythonService.PluginsDirectory, "physical.py")));

            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            var project = new ProjectState(Guid.NewGuid());
            project.DataStore.Models.Add(new Contact());
            project.DataStore.Models.Add(new Contact());
            var other = new ProjectState(Guid.NewGuid());
            other.DataStore.Models.Add(new Contact());

            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                File.WriteAllText(Path.Combine(folder, "count_contacts_plugin.py"), CountContacts);
                // Each run, here on two projects, runs the module's body.
                foreach (var run in new[] { Tuple.Create(project, 2), Tuple.Create(other, 1) })
                {
                    var pluginParameters = new Parameters();
                    var plugin = (IDataPlugin)PluginsService.LoadPlugin(new ScriptPluginDefinition { ScriptPath = Path.Combine(folder, "count_contacts_plugin.py") }, false);
                    plugin.Init(run.Item1.DataStore, pluginParameters, new Data.Core.Environment());
                    plugin.Run();
                    Assert.Equal(run.Item2, pluginParameters["contacts"]);
                }

                // A script, as the Run Script window runs it.
                var scriptPath = Path.Combine(folder, "count_contacts_script.py");
                File.WriteAllText(scriptPath, CountContacts);
                var scriptParameters = new Parameters();
                var script = new PythonDataPlugin(scriptPath, false, PythonDataPlugin.RunMode.Script, ScriptExecutionSource.RunScript);
                script.Init(project.DataStore, scriptParameters, new Data.Core.Environment());
                using (var scriptWrapper = script.Debug())
                {
                    scriptWrapper.RunScript(scriptPath);
                }
                Assert.Equal(2, scriptParameters["contacts"]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
