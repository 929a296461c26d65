using System.Collections.Generic;
using System.Linq;
using Microsoft.Scripting.Hosting;

namespace Services.Python
{
    /// <summary>
    /// Hosts IronPython for the plug-ins and the shell. One engine is kept for debug runs and one
    /// for the others; each scope is new. Modules are found in PluginsDirectory and in the
    /// directories of the scripts run.
    /// </summary>
    public static class PythonService
    {
        private static readonly object _sync = new object();
        private static ScriptEngine _engine;
        private static ScriptEngine _debugEngine;

        public static string PluginsDirectory { get; set; }

        public static ScriptWrapper CreateScope(bool debug, string scriptDirectory)
        {
            lock (_sync)
            {
                var engine = debug ? (_debugEngine ?? (_debugEngine = CreateEngine(true)))
                                   : (_engine ?? (_engine = CreateEngine(false)));
                AddSearchPath(engine, PluginsDirectory);
                AddSearchPath(engine, scriptDirectory);
                return new ScriptWrapper(engine);
            }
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
