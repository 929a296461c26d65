/*
 * Runs a Python script or module as a plugin inside a scripting scope. PrepareScope builds a new
 * scope for each call and publishes the plugin's progress, data store, parameters and environment
 * into it. Four of these are also mirrored onto the physical module. Run then either imports the
 * module by its file name or executes the script file. While Run is active, the scope is kept in a
 * lock-guarded field so Cancel can flag it.
 */
using Logic.Services;
using System;
using Plugins;
using Plugins.Data;
using System.IO;
using Services.Python;
using Microsoft.Scripting.Hosting;
using System.Security;
using Microsoft.Scripting;
using System.Diagnostics;

namespace Logic.Services.Plugins {
    public class PythonDataPlugin : PluginBase {
        public enum RunMode {Module, Script}
        /// <summary>
        /// This field is static, so every instance shares it. Only the first PrepareScope in the
        /// process does the warm-up pass.
        /// </summary>
        private static bool FirstTime = true;
        private ScriptWrapper _scriptWrapper = null;
        private object _scriptWrapperLock = new object();
        private string _scriptPath;
        private readonly bool _debug;
        private bool _useDll;
        private bool _runAsModule;
        private ScriptExecutionSource _scriptExecutionSource;

        public PythonDataPlugin(string scriptPath, bool debug, RunMode mode, ScriptExecutionSource scriptExecutionSource) {
            _scriptPath = scriptPath;
            _debug = debug;
            _runAsModule = (mode == RunMode.Module);
            _scriptExecutionSource = scriptExecutionSource;
            string extension = Path.GetExtension(scriptPath).ToLower();
            // The extension check ignores case, so script.DLL counts. The flag only matters in
            // module mode.
            _useDll = extension == ".dll" || extension == ".eas";
        }

        /// <summary>
        /// Returns a prepared scope without running anything, and the caller is responsible for
        /// disposing it.
        /// </summary>
        public ScriptWrapper Debug() {
            return PrepareScope();
        }

        protected ScriptWrapper PrepareScope() {
            if (FirstTime) {
                // FirstTime is still true inside AddVariablesToScope, so this warm-up scope gets
                // placeholder objects. It is disposed straight away.
                using (var sw = PythonService.CreateScope(_debug, Path.GetDirectoryName(_scriptPath))) {
                    AddVariablesToScope(sw);
                }
                FirstTime = false;
            }

            var scriptWrapper = PythonService.CreateScope(_debug, Path.GetDirectoryName(_scriptPath));

            // send the PluginBase environment info to the python environment
            AddVariablesToScope(scriptWrapper);

            return scriptWrapper;
        }

        private void AddVariablesToScope(ScriptWrapper scriptWrapper) {
            // send environment info to script:
            var nullValue = new object();

            // The placeholders are plain objects rather than null. The same names are set in both
            // branches, so the import script below finds all four variables it reads.
            if (FirstTime) {
                scriptWrapper.Scope.SetVariable("progressInfo", nullValue);
                scriptWrapper.Scope.SetVariable("ds", nullValue);
                scriptWrapper.Scope.SetVariable("params", nullValue);
                scriptWrapper.Scope.SetVariable("env", nullValue);
                scriptWrapper.Scope.SetVariable("outparams", nullValue);
            }
            else {
                scriptWrapper.Scope.SetVariable("progressInfo", ProgressInformation);
                scriptWrapper.Scope.SetVariable("ds", DataStore);
                scriptWrapper.Scope.SetVariable("params", InParameters);
                scriptWrapper.Scope.SetVariable("env", Environment);
                scriptWrapper.Scope.SetVariable("outparams", OutParameters);
            }

            scriptWrapper.Scope.SetVariable("executionSource", _scriptExecutionSource);

            // outparams and executionSource stay as scope variables only and are not copied onto
            // the physical module.
            string script = "import physical\n" +
                        "physical.ds = ds\n" +
                        "physical.env = env\n" +
                        "physical.params = params\n" +
                        "physical.progressInfo = progressInfo\n";
            scriptWrapper.RunScriptString(script);
        }

        public override void Run() {
            try {
                using (var scriptWrapper = PrepareScope()) {
                    _scriptWrapper = scriptWrapper;
                    if (_runAsModule) {
                        // The module name is the file name without its extension, so a path ending
                        // in calc.py is imported as calc.
                        var moduleName = Path.GetFileNameWithoutExtension(_scriptPath);
                        if (_useDll) { //support loading .net assemblies
                            // For .dll or .eas files, the assembly is first referenced by that
                            // same name, and clr is then removed from the scope.
                            string referenceDllScript = "import clr\n" +
                                                        "clr.AddReference(r'" + moduleName + "')\n" +
                                                        "del clr"; //unclutter the scope
                            scriptWrapper.RunScriptString(referenceDllScript);
                        }
                        scriptWrapper.RunScriptString(String.Format("import {0}", moduleName));
                    }
                    else
                        scriptWrapper.RunScript(_scriptPath);
                }
            }
            finally {
                // The field is cleared whether the script finished or threw, so a later Cancel
                // only reaches base.Cancel.
                lock (_scriptWrapperLock) {
                    _scriptWrapper = null;
                }
            }
        }

        public override void Cancel() {
            lock (_scriptWrapperLock) {
                if (_scriptWrapper != null) {
                    _scriptWrapper.IsCanceled = true;
                }
            }
            base.Cancel();
        }
    }
}
