/*
 * Reports facts about the running application: the version, title, company and product read from
 * assembly attributes, the registry roots, and per-install folders under the user's and the
 * machine's application-data locations. Folder paths combine the COMPANY and PRODCUT constants
 * with ApplicationFolderMd5, a hash of RunPath, so copies installed in different directories keep
 * separate settings. RunPath, the hash and the catalog key are each computed once and cached in
 * fields, so RunPath must be set before anything reads the hash. Title, Product and
 * RegistryUserRoot ask the ILicenseService from ServiceManager, so that service must be registered
 * before they are read.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Microsoft.Win32;
using Common.Resources;

namespace Services.Application {
	public class ApplicationService {
		private static string _runPath = null;
		private const string LOGICAL_ANALYZER_TITLE = "UFED Logical Analyzer";
		private const string COMPANY = "Zalvetor Mobile Synchronization";
		private const string OLD_PRODCUT = "Physical Analyzer";
		private const string PRODCUT = "UFED Physical Analyzer";
		private static readonly MD5 _md5 = MD5.Create();

		private string _company;
		private string _catalogKey;
		private static string _applicationFolderMd5;
		private bool _isUFEDReader;

		public ApplicationService(bool isUFEDReader) {
			_isUFEDReader = isUFEDReader;
			// Design mode is sampled once, at construction; later changes to
			// LicenseManager.UsageMode are not seen.
			IsDesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <returns>The version</returns>
		public Version Version {
			get {
				AssemblyName assemblyName = EntryAssembly.GetName();
				return assemblyName.Version;
			}
		}

		public string Title {
			get {
				// When the "IsPhysical" feature is not allowed and the instance was not built with
				// the reader flag, the fixed LOGICAL_ANALYZER_TITLE wins over any assembly
				// attribute.
				if (!ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical") && !IsUFEDReader) {
					return LOGICAL_ANALYZER_TITLE;
				}

				object[] attributes = EntryAssembly.GetCustomAttributes(typeof (AssemblyTitleAttribute), false);
				if (attributes.Length > 0) {
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if (titleAttribute.Title != string.Empty) {
						return titleAttribute.Title;
					}
				}
				// The fallback uses the executing assembly's code base, not the entry assembly's,
				// so a code base ending in Services.dll gives Services.
				return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}

		/// <summary>
		/// Gets the company information.
		/// </summary>
		/// <returns>Company information</returns>
		public string Company {
			get {
				// Only a non-empty company counts as cached, so when the attribute is missing the
				// empty string is stored but the attribute lookup repeats on every read.
				if (!string.IsNullOrEmpty(_company)) {
					return _company;
				}
				object[] attributes = EntryAssembly.GetCustomAttributes(typeof (AssemblyCompanyAttribute), false);
				return _company = attributes.Length == 0 ? "" : ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}

		/// <summary>
		/// Gets the product name.
		/// </summary>
		/// <returns>Product name</returns>
		public string Product {
			get {
				if (!ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical") && !IsUFEDReader) {
					return LOGICAL_ANALYZER_TITLE;
				}

				object[] attributes = EntryAssembly.GetCustomAttributes(typeof (AssemblyProductAttribute), false);
				if (attributes.Length != 0) {
					return ((AssemblyProductAttribute)attributes[0]).Product;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the copyright information for the product.
		/// </summary>
		/// <returns>Copyright information</returns>
		public string Copyright {
			get {
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyCopyrightAttribute), false);
				if (attributes.Length != 0) {
					return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Registry key for user based settings
		/// </summary>
		public RegistryKey RegistryUserRoot {
			get {
				// Builds HKCU\Software\<Company>\<Product>, creating any missing level. Because
				// Product can switch to LOGICAL_ANALYZER_TITLE with the license, the key used can
				// differ between license states.
				RegistryKey key = Registry.CurrentUser.CreateSubKey("Software");
				if (key != null) {
					RegistryKey companyKey = key.CreateSubKey(Company);
					if (companyKey != null) {
						return companyKey.CreateSubKey(Product);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Registry key for software root
		/// </summary>
		public RegistryKey RegistrySoftwareRoot {
			get {
				RegistryKey baseKey = Registry.LocalMachine.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadSubTree);
				// When Is64Bit reports true, the 32-bit registry view under Wow6432Node is read
				// instead, and a missing Wow6432Node key makes the result null.
				if (Is64Bit && baseKey != null) {
					baseKey = baseKey.OpenSubKey("Wow6432Node", RegistryKeyPermissionCheck.ReadSubTree);
				}
				return baseKey;
			}
		}

		/// <summary>
		/// Registry key for hardware root
		/// </summary>
		public RegistryKey RegistryMachineRoot {
			get {
				RegistryKey baseKey = RegistrySoftwareRoot;
				if (baseKey != null) {
					// A null at any level (software root, the named subkey, or Licensing) yields
					// null, so callers must check the result.
					RegistryKey key = baseKey.OpenSubKey("Zalvetor Mobile Data Secured", RegistryKeyPermissionCheck.ReadWriteSubTree);
					if (key != null) {
						return key.OpenSubKey("Licensing", RegistryKeyPermissionCheck.ReadWriteSubTree);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the run path of the application
		/// </summary>
		public static string RunPath {
			get {
				// A value assigned through the setter takes precedence over the entry assembly's
				// directory, but ApplicationFolderMd5 keeps whatever path it hashed first.
				if (_runPath != null) {
					return _runPath;
				}
				return _runPath = Path.GetDirectoryName(EntryAssembly.Location);
			}
			set {
				_runPath = value;
			}
		}

		public string SessionsPath {
			get {
				string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// Sessions sit directly under the roaming application-data folder, not under the
				// per-install folder. The directory is created on first read.
				string sessionsPath = Path.Combine(appDataFolder, "Sessions");
				if (!Directory.Exists(sessionsPath)) {
					Directory.CreateDirectory(sessionsPath);
				}
				return sessionsPath;
			}
		}
		public string RunEntryFile {
			get {
				return Path.GetFileName(EntryAssembly.Location);
			}
		}

		/// <summary>
		/// Gets the assembly that started execution of the process
		/// </summary>
		/// <returns>Entry assembly object</returns>
		public static Assembly EntryAssembly {
			get {
				// GetEntryAssembly returns null when the process was started by unmanaged code,
				// such as a designer host, and the calling assembly is used in that case.
				return Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
			}
		}

		public bool IsDesignMode { get; private set; }

		/// <summary>
		/// Roaming per-user folder &lt;AppData&gt;\&lt;COMPANY&gt;\&lt;PRODCUT&gt;\&lt;hash&gt;,
		/// created on first read.
		/// </summary>
		public static string UserConfigurationPath {
			get {
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				string settingsDir = Path.Combine(specialFolder, SetupSpecificPathString);
				if (!Directory.Exists(settingsDir)) {
					Directory.CreateDirectory(settingsDir);
				}
				return settingsDir;
			}
		}

		/// <summary>
		/// Uses the same layout under OLD_PRODCUT to find settings kept under the older product
		/// name. Unlike the current path, this directory is never created.
		/// </summary>
		public static string OldVersionUserConfigurationPath {
			get {
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				return Path.Combine(specialFolder, OldVersionSetupSpecificPathString);
			}
		}

		public string ApplicationDataPath {
			get {
				// Machine-wide counterpart of UserConfigurationPath under CommonApplicationData.
				// The Plugins and Catalogs folders are nested here.
				string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string appDataDir = Path.Combine(appDataFolder, SetupSpecificPathString);
				if (!Directory.Exists(appDataDir)) {
					Directory.CreateDirectory(appDataDir);
				}
				return appDataDir;
			}
		}

		public string PluginsPath {
			get {
				string pluginsDir = Path.Combine(ApplicationDataPath, "Plugins");
				if (!Directory.Exists(pluginsDir)) {
					Directory.CreateDirectory(pluginsDir);
				}
				return pluginsDir;
			}
		}

		public string CatalogPath {
			get {
				string catalogDir = Path.Combine(ApplicationDataPath, "Catalogs");
				if (!Directory.Exists(catalogDir)) {
					Directory.CreateDirectory(catalogDir);
				}
				// Gives <ApplicationDataPath>\Catalogs\<key>.s3db, where the key comes from a text
				// file in the install directory.
				return Path.Combine(catalogDir, CatalogFileName);
			}
		}

		private string CatalogKey {
			get {
				try {
					if (!string.IsNullOrEmpty(_catalogKey)) {
						return _catalogKey;
					}
					// The file text is used as the catalog file-name stem. Only a
					// FileNotFoundException becomes the localized ApplicationException; other I/O
					// errors, such as a DirectoryNotFoundException, propagate unchanged.
					return _catalogKey = File.ReadAllText(Path.Combine(RunPath, "_dbKey.txt"));
				}
				catch (FileNotFoundException) {
					throw new ApplicationException(ResourceService.GetString("ServicesApplicationApplicationServiceMissingDbKeyTxtFile"));
				}
			}
		}

		private string CatalogFileName {
			get {
				return CatalogKey + ".s3db";
			}
		}

		private static string SetupSpecificPathString {
			get {
				var mainPart = Path.Combine(COMPANY, PRODCUT);
				mainPart = Path.Combine(mainPart, ApplicationFolderMd5);
				return mainPart;
			}
		}

		private static string OldVersionSetupSpecificPathString {
			get {
				var mainPart = Path.Combine(COMPANY, OLD_PRODCUT);
				mainPart = Path.Combine(mainPart, ApplicationFolderMd5);
				return mainPart;
			}
		}

		public static string ApplicationFolderMd5 {
			get {
				if (!string.IsNullOrEmpty(_applicationFolderMd5)) {
					return _applicationFolderMd5;
				}
				// Lower-casing makes the hash ignore path casing, so C:\App and c:\app map to the
				// same folder. The 16 MD5 bytes become 32 lowercase hex characters through "x2".
				byte[] data = _md5.ComputeHash(Encoding.UTF8.GetBytes(RunPath.ToLower()));
				var sBuilder = new StringBuilder();
				for (int i = 0; i < data.Length; i++) {
					sBuilder.Append(data[i].ToString("x2"));
				}
				return _applicationFolderMd5 = sBuilder.ToString();
			}
		}

		public bool Is64Bit {
			get {
				string arch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
				// IndexOf must be above zero, so "AMD64" (index 3) and "IA64" (index 2) count as
				// 64-bit, while "x86" (-1) does not.
				return arch.IndexOf("64") > 0;
			}
		}

		public string ProgramFilesDir {
			get {
				if (Is64Bit) {
					// When Is64Bit is true, the 32-bit program folder is returned.
					return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
				}
				return Environment.GetEnvironmentVariable("ProgramFiles");
			}
		}

		public bool IsRunningInConsole { get; set; }

		public bool IsUFEDReader {
			get {
				return _isUFEDReader;
			}
		}

		public object GetObjectFromApplicationResources(string name) {
			// Resources are read only for instances built with the reader flag; every other
			// instance gets null.
			if(!IsUFEDReader) {
				return null;
			}
			Assembly assembly = Assembly.GetEntryAssembly();
			var entryAssemblyName = assembly.FullName.Substring(0, assembly.FullName.IndexOf(','));
			ResourceManager rm = new ResourceManager(entryAssemblyName + ".Properties.Resources", assembly);
			return rm.GetObject(name);
		}
	}
}
