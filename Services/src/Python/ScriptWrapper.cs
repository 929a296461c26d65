using System;
using IronPython.Hosting;
using IronPython.Runtime.Exceptions;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Services.Python
{
    /// <summary>
    /// A Python scope on an engine of PythonService, and the scripts run in it. Setting IsCanceled
    /// stops a running script at its next line with OperationCanceledException.
    /// </summary>
    public class ScriptWrapper : IDisposable
    {
        public ScriptWrapper(ScriptEngine engine)
        {
            Engine = engine;
            Scope = engine.CreateScope();
        }

        public ScriptEngine Engine { get; private set; }

        public ScriptScope Scope { get; private set; }

        public bool IsCanceled { get; set; }

        public void RunScriptString(string script)
        {
            Run(Engine.CreateScriptSourceFromString(script, SourceCodeKind.Statements));
        }

        public void RunScript(string path)
        {
            Run(Engine.CreateScriptSourceFromFile(path));
        }

        /// <summary>
        /// The cancel check is a trace hook on the running thread, removed when the script ends.
        /// </summary>
        private void Run(ScriptSource source)
        {
            if (IsCanceled)
            {
                throw new OperationCanceledException();
            }

            IronPython.Hosting.Python.SetTrace(Engine, OnTrace);
            try
            {
                source.Execute(Scope);
            }
            finally
            {
                IronPython.Hosting.Python.SetTrace(Engine, null);
            }
        }

        private TracebackDelegate OnTrace(TraceBackFrame frame, string result, object payload)
        {
            if (IsCanceled)
            {
                throw new OperationCanceledException();
            }
            return OnTrace;
        }

        public void Dispose()
        {
            Scope = null;
        }
    }
}
