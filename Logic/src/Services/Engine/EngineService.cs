/*
 * Finds and loads plugin assemblies from a Plugins folder under the application's run path. The
 * constructor sets that folder as the native DLL search directory through kernel32
 * SetDllDirectory. Initialize may hook AppDomain.AssemblyResolve, so that references the runtime
 * can't find are looked up in the run path, then in the plugins folder, then as encrypted .eas
 * files. LoadByName loads a named plugin directly, preferring a plain .dll, then a decrypted .eas
 * file, then an application resource. Encrypted files are decrypted through FileEncryptionSevice
 * and loaded from bytes, and an already-loaded assembly with the same short name is reused.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Security;

namespace Logic.Services.Engine
{
    public class EngineService
    {
        private const string PLUGINS_DIR = "Plugins";
        private const string ENCRYPTED_EXT = ".eas";
        private const string REGULAR_EXT = ".dll";

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetDllDirectory(string path);

        public EngineService() {
			PluginsDirectory = Path.Combine(global::Services.Application.ApplicationService.RunPath, PLUGINS_DIR); ;
			// Throws ArgumentException with the Win32 error code when the directory can't be set.
			SetPluginDirectory(PluginsDirectory);
        }

		public void Initialize()
		{
			// The handler is attached only when the application service's IsUFEDReader flag is
			// false, and each call to Initialize attaches it again.
			if (!ServiceManager.Get<global::Services.Application.ApplicationService>().IsUFEDReader)
			{
				AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
			}
		}

		private string PluginsDirectory { get; set; }

		public Assembly LoadByName(string name)
		{
			// Every load changes the process-wide current directory as a side effect.
			Environment.CurrentDirectory = global::Services.Application.ApplicationService.RunPath;

			string path = Path.Combine(PluginsDirectory, name);

			string encryptedPath = string.Format("{0}{1}", path, ENCRYPTED_EXT);
		    string regularPath = string.Format("{0}{1}", path, REGULAR_EXT);

		    Assembly assemlby = null;

			// A plain .dll wins when both forms exist.
			if (File.Exists(regularPath))
			{
				assemlby = Assembly.LoadFrom(regularPath);
			}
			else if (File.Exists(encryptedPath))
			{
				assemlby = LoadEncryptedPlugin(encryptedPath);
			}
			else if (ServiceManager.Get<global::Services.Application.ApplicationService>().IsUFEDReader)
            {
                // The resource is looked up by the bare name, without an extension, and a value
                // that isn't a byte[] throws InvalidCastException.
                object resource = ServiceManager.Get<global::Services.Application.ApplicationService>().GetObjectFromApplicationResources(name);
                if (resource != null)
				    assemlby = Assembly.Load((byte[])resource);
			}


			if (assemlby == null)
			{
				throw new FileNotFoundException(string.Format("Can't load the specified plug-in (file not found): {0}", path));
			}
			else
			{
				return assemlby;
			}
		}

		/// <summary>
		/// Before decrypting, looks for a loaded assembly whose short name equals the file name,
		/// because Assembly.Load of bytes creates a new assembly on each call. Returns null when
		/// the file is missing, which AssemblyResolve passes on as unresolved.
		/// </summary>
		private Assembly LoadEncryptedPlugin(string path)
		{
			string assemblyName = Path.GetFileNameWithoutExtension(path);

			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (GetAssemblyShortName(assembly.FullName) == assemblyName)
				{
					return assembly;
				}
			}

			if (File.Exists(path))
			{
				var decrypted = ServiceManager.Get<FileEncryptionSevice>().Decrypt(path);

				return Assembly.Load(decrypted);

			}
			else
			{
				return null;
			}
		}

		private static void SetPluginDirectory(string path)
		{
			if (!SetDllDirectory(path))
			{
				throw new ArgumentException(string.Format("Cant set plug-in directory, error number {0}", Marshal.GetLastWin32Error()));
			}
		}

		private static string GetAssemblyShortName(string fullName)
		{
			int sepIdx = fullName.IndexOf(',');
			if (sepIdx > 0)
			{
				return fullName.Substring(0, sepIdx);
			}
			else
			{
				return fullName;
			}
		}

		private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			string assemblyName = GetAssemblyShortName(args.Name);

			string regularName = string.Format("{0}{1}", assemblyName, REGULAR_EXT);

			string exePath = global::Services.Application.ApplicationService.RunPath;

			if (File.Exists(Path.Combine(exePath, regularName)))
			{
				return Assembly.LoadFrom(Path.Combine(exePath, regularName));
			}

			// The constructor builds PluginsDirectory from the run path, and when it is rooted,
			// Path.Combine returns it unchanged.
			var pluginsPath = Path.Combine(exePath, PluginsDirectory);

			if (File.Exists(Path.Combine(pluginsPath, regularName)))
			{
				return Assembly.LoadFrom(Path.Combine(pluginsPath, regularName));
			}

			string encryptedName = string.Format("{0}{1}", assemblyName, ENCRYPTED_EXT);

			return LoadEncryptedPlugin(Path.Combine(pluginsPath, encryptedName));
		}
    }
}
