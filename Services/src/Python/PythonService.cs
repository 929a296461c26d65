using System.Collections.Generic;
using System.Linq;
using Microsoft.Scripting.Hosting;

namespace Services.Python
{
    /// <summary>
    /// Hosts IronPython for the plug-ins and the shell. Each scope has an engine of its own, so a
    /// plug-in's module is imported, and its body run, on each run. Modules are found in
    /// PluginsDirectory and in the directories of the scripts run.
    /// </summary>
    public static class PythonService
    {
        public static string PluginsDirectory { get; set; }

        public static ScriptWrapper CreateScope(bool debug, string scriptDirectory)
        {
            var engine = CreateEngine(debug);
            AddSearchPath(engine, PluginsDirectory);
            AddSearchPath(engine, scriptDirectory);
            return new ScriptWrapper(engine);
        }

        /// <summary>
        /// A scope for the interactive shell: the plug-in modules are importable.
        /// </summary>
        public static ScriptWrapper CreateScopeInteractive()
        {
            return CreateScope(false, null);
        }

        private static ScriptEngine CreateEngine(bool debug)
        {
            var options = new Dictionary<string, object>();
            if (debug)
            {
                options["Debug"] = true;
            }
            return IronPython.Hosting.Python.CreateEngine(options);
        }

        private static void AddSearchPath(ScriptEngine engine, string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            var paths = engine.GetSearchPaths().ToList();
            if (!paths.Contains(directory))
            {
                paths.Add(directory);
                engine.SetSearchPaths(paths);
            }
        }
    }
}
