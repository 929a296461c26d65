/*
 * Wraps a syntax language definition loaded from the first embedded resource whose name contains
 * "Python.langdef". The wrapper forwards key, service lookup, registration and service events to
 * that definition. Construction loads the definition first. It then registers a ShellTagger tagger
 * provider and a PythonCompletionProvider built from the given scope and context, exposing the
 * provider as CompletionProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Text.Utility;
using IronPython.Runtime;
using Services.Python;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell.Language
{
    public class PythonSyntaxLanguage : ISyntaxLanguage
    {
        private ISyntaxLanguage _language;

        public PythonCompletionProvider CompletionProvider { get; private set; }

        public PythonSyntaxLanguage(ScriptWrapper scope, PythonContext context)
        {
            // Must run first: the RegisterService calls below forward to _language, which is null
            // until the definition is loaded.
            LoadLanguage();

            this.RegisterService(new CodeDocumentTaggerProvider<ShellTagger>());
            // The same instance is kept in CompletionProvider and registered as a service, so
            // callers can reach it directly.
            CompletionProvider = new PythonCompletionProvider(scope, context);
            this.RegisterService(CompletionProvider);
        }

        private void LoadLanguage()
        {
            var resourceName = GetLanguageResourceName();
            // If no resource name matches, GetManifestResourceNames yields null, and
            // GetManifestResourceStream throws ArgumentNullException.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                var deserializer = new SyntaxLanguageDefinitionSerializer();
                _language = deserializer.LoadFromStream(stream);
            }
        }

        private string GetLanguageResourceName()
        {
            // Matches by substring, and the first match in manifest order wins.
            return Assembly.GetExecutingAssembly().GetManifestResourceNames().FirstOrDefault(n => n.Contains("Python.langdef"));
        }

        public string Key
        {
            get { return _language.Key; }
        }

        public IEnumerable<Type> GetAllServiceTypes()
        {
            return _language.GetAllServiceTypes();
        }

        public T GetService<T>()
        {
            return _language.GetService<T>();
        }

        public object GetService(Type serviceType)
        {
            return _language.GetService(serviceType);
        }

        /// <summary>
        /// Registers the service on the loaded definition, so lookups through either object see it.
        /// </summary>
        public void RegisterService<T>(T service)
        {
            _language.RegisterService(service);
        }

        public void RegisterService(Type serviceType, object service)
        {
            _language.RegisterService(serviceType, service);
        }

        public void UnregisterService<T>()
        {
            _language.UnregisterService<T>();
        }

        public void UnregisterService(Type serviceType)
        {
            _language.UnregisterService(serviceType);
        }

        public event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded
        {
            add { _language.ServiceAdded += value; }
            remove { _language.ServiceAdded -= value; }
        }

        public event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved
        {
            add { _language.ServiceRemoved += value; }
            remove { _language.ServiceRemoved -= value; }
        }
    }
}
