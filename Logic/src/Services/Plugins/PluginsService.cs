/*
 * Finds and creates plugins from four kinds of definition. User packages are hash-checked, read as
 * signed containers, extracted and run as Python. Scripts are resolved against the plugins folder
 * and then as given, native plugins are found by attribute name in an assembly loaded by the
 * engine service, and hard definitions return their ready instance. The class also lists plugin
 * types from loaded assemblies, loads encrypted assemblies through a decryption service, and
 * exposes a machine-wide install folder. The static constructor points the Python service at the
 * "Plugins" folder under the run path before any member runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Security;
using Zalvetor.Physical.Chains.Domain;
using Logic.Plugins;
using Logic.PluginVerify;
using Plugins;
using Plugins.Data;
using Services.Application;
using Services.IsolatedStorage;
using Services.Logger;
using Services.Python;
using Services.Trace;

namespace Logic.Services.Plugins
{
    /// <summary>
    /// Carries pairs of plugin name and unsupported feature name; the base message is left at its
    /// default.
    /// </summary>
    public class NotSupportedPluginsException : Exception
    {
        public NotSupportedPluginsException(List<KeyValuePair<string, string>> unsupportedPlugins)
        {
            this.UnsupportedPlugins = unsupportedPlugins;
        }

        public NotSupportedPluginsException(string pluginName, string featureName)
        {
            this.UnsupportedPlugins = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(pluginName, featureName) };
        }

        public List<KeyValuePair<string, string>> UnsupportedPlugins { get; private set; }

        /// <summary>
        /// Pairs are appended with no separator between them, for example
        /// "NotSupportedPluginsException: Plugin: A Feature: xPlugin: B Feature: y".
        /// </summary>
        public override string ToString()
        {
            string resString = "NotSupportedPluginsException: ";
            foreach (var unsupportedPlugin in this.UnsupportedPlugins)
            {
                resString += "Plugin: " + unsupportedPlugin.Key + " Feature: " + unsupportedPlugin.Value;
            }

            return resString;
        }
    }

    public static partial class PluginsService
    {
        /// <summary>
        /// The plugin root directory
        /// </summary>
        private const string PluginsDirectory = "Plugins";

        /// <summary>
        /// The encrypted assembly extension
        /// </summary>
        private const string EncryptedExtension = @".eas";

        /// <summary>
        /// The regular assembly extension
        /// </summary>
        private const string RegularExtension = @".dll";

        #region Dll Imports
        /// <summary>
        /// With SetLastError set, the Win32 error of a failed call can be read afterwards through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDllDirectory(string path);
        #endregion

        static PluginsService()
        {
            PythonService.PluginsDirectory = Path.Combine(ApplicationService.RunPath, PluginsDirectory);
        }

        /// <summary>
        /// The body is empty, but calling it still triggers the static constructor if it has not
        /// run yet.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Tries the plugins folder first, then the path as given (relative to the current
        /// directory), then a same-named .dll or .eas. Path.Combine returns givenPath unchanged
        /// when it is rooted, so an absolute path passes the first check directly.
        /// </summary>
        private static string ResolveScriptPath(string givenPath)
        {
            var pluginPath = Path.Combine(PythonService.PluginsDirectory, givenPath);
            if (File.Exists(pluginPath))
            {
                return pluginPath;
            }

            if (File.Exists(givenPath))
            {
                return givenPath;
            }

            var resolvedPath = ResolveScriptDllPath(givenPath);

            if (resolvedPath != null)
            {
                return resolvedPath;
            }

            throw new FileNotFoundException(string.Format("Script file '{0}' cannot be found.", givenPath), givenPath);
        }

        private static string ResolveScriptDllPath(string givenPath)
        {
            // Only the bare file name is kept, so "tools/parse.py" checks <plugins>/parse.dll,
            // then parse.dll in the current directory, and then the same two locations for
            // parse.eas.
            string[] possibleExts = new string[] { "dll", "eas" };
            foreach (var ext in possibleExts)
            {
                var dllPath = string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(givenPath), ext);
                var pluginsPath = Path.Combine(PythonService.PluginsDirectory, dllPath);
                if (File.Exists(pluginsPath))
                {
                    return pluginsPath;
                }
                else if (File.Exists(dllPath))
                {
                    return dllPath;
                }
            }

            return null;
        }

        /// <summary>
        /// Loads a specific plugin from the assembly name.
        /// </summary>
        /// <typeparam name="T">The specific type of the expected plugin.</typeparam>
        /// <param name="libraryName">The library to look through.</param>
        /// <param name="name">The specific Plugins.PluginAttribute name to lookup.</param>
        /// <returns>The plugin that match assembly and attribute name. NULL if not found.</returns>
        public static T LoadPlugin<T>(string libraryName, string name) where T : class, IPlugin
        {
            // The assembly comes from the engine service, and every type assignable to T is
            // scanned. GetTypes errors are not caught here, so they propagate to the caller.
            var engine = ServiceManager.Get<Logic.Services.Engine.EngineService>();
            var assembly = engine.LoadByName(libraryName);
            var types = assembly.GetTypes();
            var type = typeof(T);
            foreach (var t in types)
            {
                if (!type.IsAssignableFrom(t))
                {
                    continue;
                }

                var attributes = t.GetCustomAttributes(typeof(PluginAttribute), true);
                // Only DataPluginAttribute instances, inherited ones included, take part in the
                // match. The first type whose attribute Name equals name is built by its full name
                // with a public parameterless constructor.
                foreach (DataPluginAttribute a in attributes.OfType<DataPluginAttribute>())
                {
                    if (a.Name != name)
                    {
                        continue;
                    }

                    return assembly.CreateInstance(t.ToString()) as T;
                }
            }

            return null;
        }

        public static T LoadPlugin<T>(System.Type type) where T : class, IPlugin
        {
            // Types without a PluginAttribute, inherited or not, are not built. Activator needs a
            // public parameterless constructor, and "as T" gives null if the instance is not a T.
            var attributes = type.GetCustomAttributes(typeof(PluginAttribute), true);
            if (attributes.Length == 0)
            {
                return null;
            }

            return Activator.CreateInstance(type) as T;
        }

        /// <summary>
        /// The type's first attribute of type T, inherited ones included; null when it has none.
        /// </summary>
        public static T GetPluginAttribute<T>(System.Type type) where T : PluginAttribute
        {
            return type.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Loads a plug-in by its definition.
        /// </summary>
        /// <param name="pluginDefinition">Represents a Plug-in generic definition.</param>
        /// <param name="debug">determines if plug-in should run in debug mode - Relevant to Python based plugins only.</param>
        /// <returns>A plug-in object that match the definition parameter.</returns>
        public static IPlugin LoadPlugin(PluginDefinition pluginDefinition, bool debug)
        {
            // The checks run in order, so a subtype of UserDefinedPluginDefinition, such as a test
            // definition, takes the first branch.
            if (pluginDefinition is UserDefinedPluginDefinition)
            {
                var userPlug = (UserDefinedPluginDefinition)pluginDefinition;

                var path = userPlug.PackagePath;
                return LoadUserPlugin(userPlug, path);
            }

            if (pluginDefinition is ScriptPluginDefinition)
            {
                var scriptPlug = (ScriptPluginDefinition)pluginDefinition;

                var scriptPath = ResolveScriptPath(scriptPlug.ScriptPath);

                // The debug flag reaches only this branch; user-packaged plugins are always
                // created with debug true below.
                return new PythonDataPlugin(scriptPath, debug, PythonDataPlugin.RunMode.Module, ScriptExecutionSource.Unspecified);
            }

            if (pluginDefinition is NativePluginDefinition)
            {
                var native = (NativePluginDefinition)pluginDefinition;
                // The definition's Name must equal a DataPluginAttribute name inside the named
                // assembly.
                return LoadPlugin<IPlugin>(native.AssemblyName, pluginDefinition.Name);
            }

            if (pluginDefinition is HardPluginDefinition)
            {
                var definition = (HardPluginDefinition)pluginDefinition;
                return definition.Plugin;
            }

            // Any other kind of definition yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// Loads a specific encrypted user plugin using the given information.
        /// the correctness of the plug-in hash will be checked.
        /// </summary>
        /// <param name="userPlug">the user plugin with the hash to test</param>
        /// <param name="path">The file path content to represent the encrypted plugin file</param>
        /// <returns></returns>
        private static IDataPlugin LoadUserPlugin(UserDefinedPluginDefinition userPlug, string path)
        {
            // Each failure in the read, hash, compare and signature steps is traced and returns
            // null. Later steps are not wrapped, so their exceptions reach the caller.
            string encryptedHash;
            byte[] fileBuffer;
            try
            {
                fileBuffer = File.ReadAllBytes(path);
                // The same byte buffer is hashed here and parsed below, so both steps see
                // identical content.
                encryptedHash = SignedPlugin.GetHash(new MemoryStream(fileBuffer));
            }
            catch (FileNotFoundException)
            {
                TraceService.Trace(TraceLevel.Error, "Can't read plug-in file {0}.", path);
                return null;
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Can't verify plug-in hash for file {0}.", path);
                TraceService.Trace(TraceLevel.Error, "{0}: {1}", ex.GetType().Name, ex.Message);
                ServiceLog.Error(ex);
                return null;
            }

            // String inequality is an ordinal, case-sensitive comparison, so the stored hash must
            // match exactly.
            if (encryptedHash != userPlug.Hash)
            {
                TraceService.Trace(TraceLevel.Error, "Plug-in hash doesn't match installed plug-in hash.");
                return null;
            }

            SignedPlugin signedPlugin;
            try
            {
                signedPlugin = new SignedPlugin(fileBuffer);
                // Test definitions add the VendorPlugin flag to the default signature behaviour;
                // all others use the default alone.
                signedPlugin.ReadPlugin(userPlug is TestDefinedPluginDefinition ? SignatureBehavior.Default | SignatureBehavior.VendorPlugin : SignatureBehavior.Default);
            }
            catch(InvalidDataException)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Bad plugin format for {0}.", path));
                return null;
            }
            catch(SignatureException)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Badly signed plugin: {0}.", path));
                return null;
            }

            var packagedPlugin = new PackagedPlugin(signedPlugin.InternalPlugin);

            var plugindef = packagedPlugin.GetPluginDef();

            // A new GUID per load gives every load its own isolated folder, so repeated loads of
            // one package do not share extracted code.
            var pluginGuid = Guid.NewGuid();
            var chainsTempDir = IsolatedStorageService.CreateIsolatedPath(pluginGuid.ToString());

            var path2 = packagedPlugin.ExtractCodeTo(chainsTempDir.Path);

            // The packaged definition is cast to a script definition, and its ScriptPath is taken
            // relative to the extraction folder. A package with any other definition type throws
            // an InvalidCastException here.
            return new PythonDataPlugin(
                Path.Combine(path2, ((ScriptPluginDefinition)plugindef).ScriptPath),
                true,
                PythonDataPlugin.RunMode.Module,
                ScriptExecutionSource.Encrypted);
        }

        /// <summary>
        /// Gets all currently loaded plug-ins of the specified type from current AppDomain.
        /// </summary>
        /// <typeparam name="T">The type of the plug-ins to retrieve.</typeparam>
        /// <returns>A list of plugin <see cref="Type"/>s implementing IPlugin.</returns>
        public static IEnumerable<Type> GetAvailablePlugins<T>() where T : class, IPlugin
        {
            // This is a lazy iterator: nothing is scanned until the result is enumerated, and each
            // enumeration scans the assemblies again.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var desiredType = typeof(T);

            foreach (var assembly in assemblies)
            {
                //// Getting only assemblies referencing the plugins assembly
                var referencedAssemblies = assembly.GetReferencedAssemblies();
                // References are compared with the same "Plugins" string used as the folder name,
                // so only assemblies referencing an assembly of that simple name are searched.
                var hasPluginsRef =
                    referencedAssemblies.FirstOrDefault(c => c.Name == PluginsDirectory) != null;

                if (!hasPluginsRef)
                {
                    continue;
                }

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException rtle)
                {
                    foreach (var e in rtle.LoaderExceptions)
                    {
                        TraceService.Trace(TraceLevel.Error, e.Message);
                    }

                    // When any type fails to load, the loader messages are traced and the whole
                    // assembly is skipped, including its types that did load.
                    continue;
                }

                foreach (var type in types)
                {
                    if (!desiredType.IsAssignableFrom(type))
                    {
                        continue;
                    }

                    // Inherited attributes count, and T itself or abstract types are returned too
                    // if they carry the attribute.
                    if (GetPluginAttribute<PluginAttribute>(type) != null)
                    {
                        yield return type;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the encrypted plugin and decrypt it by the service on the fly.
        /// </summary>
        /// <param name="assemblyPath">The assembly resource path to extract</param>
        /// <returns>encrypted assembly from file on disk</returns>
        private static Assembly LoadEncryptedPlugin(string assemblyPath)
        {
            // An assembly already loaded under the file's name without extension is returned
            // first, so repeated calls do not load it again. Otherwise the whole file is decrypted
            // and loaded from bytes, and null is returned if the file is missing.
            var originalAssemblyName = Path.GetFileNameWithoutExtension(assemblyPath);
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (GetAssemblyShortName(a.FullName) == originalAssemblyName)
                {
                    return a;
                }
            }

            if (File.Exists(assemblyPath))
            {
                var buffer = ServiceManager.Get<FileEncryptionSevice>().Decrypt(assemblyPath);

                return Assembly.Load(buffer);
            }

            return null;
        }

        private static string GetAssemblyShortName(string fullName)
        {
            // "Foo, Version=1.0" gives "Foo"; with no comma, or a comma at index 0, the whole
            // string is returned.
            var index = fullName.IndexOf(',');
            if (index <= 0)
            {
                return fullName;
            }

            return fullName.Substring(0, index);
        }

        public static string InstallDirectory
        {
            get
            {
                // The folder sits under the common application data path, inside a fixed
                // application folder and "Plugins". It is created on any access where it is
                // missing, so callers can rely on it existing.
                var installDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine("Physical Analyzer", PluginsDirectory));
                if (!Directory.Exists(installDirectory))
                {
                    Directory.CreateDirectory(installDirectory);
                }

                return installDirectory;
            }
        }
    }
}
