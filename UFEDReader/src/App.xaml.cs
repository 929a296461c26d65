/*
 * Starts the WPF desktop application and prepares the process before any window appears. OnStartup
 * binds the runtime in legacy v2 activation mode and hooks assembly load and resolve events, so
 * that assemblies embedded as resources and localized satellite assemblies can be found. It also
 * loads the main string resources and writes native libraries for the current architecture to the
 * temp folder, then calls ProgramMain. ProgramMain uses named mutexes to detect a running
 * instance: when the second argument is the open-existing flag, this instance forwards the first
 * argument through an inter-process mailbox to that instance and exits. Otherwise ProgramMain
 * shows a splash screen, and RunApplication sets up logging, registers global services in
 * ServiceManager, initializes them in a fixed order and shows the workspace window.
 */
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Data.Core;
using GlobalResources.Properties;
using Interfaces.Services;
using Logic.Services.Cleanup;
using Logic.Services.CaseInformation;
using Logic.Services.Configuration;
using Logic.Services.Engine;
using Logic.Services.FileLoad;
using Logic.Services.Project;
using Logic.Services.Reports;
using Logic.Sessions;
using Reports.MultipleReport;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using Logic.Services.ApplicationConfiguration;
using Logic.Services.Media;
using Services.Application;
using WPFComponents.Services.SplashScreenService;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;
using Logic.Services.Plugins;
using Services.Licensing;
using Zalvetor.Common.Services.Common.Zip;
using System.Reflection;
using Services.Logger;
using Services.Trace;
using System.IO;
using Common.Resources;
using Utils.IO;
using Logic.Services.Tags;
using Logic.Services.Project;
using WPFComponents.Services.ProjectTree;
using System.Collections;
using Common.Licensing;
using Common.WCF.Services;
using Logic.Services.Search;
using WPFComponents.Services.SaveSearchEntriesService;
using WPFComponents.Services.UIChain;
using WPFComponents.Services.UIGlobalSearch;
using Logic.Services.StartupInitializations;
using Logic.Services.TimeZone;
using Zalvetor.Common.Services.Interfaces;
using Common.WPF.Services;
using WPFComponents.Maps;
using Logic.Services.UserPlugins;
using Services.UILocalization;
using WPFComponents.Services.JumpService;
using WPFComponents.Services.Address;
using WPFComponents.ChainComposer;
using WPFComponents.DecodingTool.Logic.Decoding;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using Zalvetor.Physical.Chains;
using Zalvetor.Common.Services.Common.Ufd;
using Services.Translation;
using WPFComponents.Services.ListenerService;
using Environment = System.Environment;

namespace UFEDReader
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		/// <summary>
		/// Capacity passed to ProcessMailBox when a second instance forwards its first command-line
		/// argument.
		/// </summary>
		private const int MAX_FILE_LENGTH = 1024;
		private const string PROGRAM_SETUP_MUTEX = "ZALVETOR_UFED_PE_SETUP_MUTEX";
		private const string PROGRAM_MUTEX = "ZALVETOR_UFED_PE_MUTEX";
		/// <summary>
		/// Compared against the lower-cased second argument, so it must itself stay lower case for
		/// the match to succeed.
		/// </summary>
		private const string OPEN_EXISTIN_FLAG = "openexisting";
		/// <summary>
		/// Mailbox name that PassDataToExistingProcess writes to; a running instance must use the
		/// same name for the forwarded text to reach it.
		/// </summary>
		private const string INTER_PROCESS_MAILBOX = "UFEDPhysicalMailBox";
		private const string RESOURCES_NAMESPACE = "UFEDReader.Properties.Resources";

		/// <summary>
		/// Each name is suffixed with ".x64" or ".x86", and its dots and dashes are turned into
		/// underscores to form a resource key. The bytes found under that key are written to the
		/// temp folder as name.dll, where the resolve handler's LoadFrom fallback can find them.
		/// </summary>
		private static readonly string[] UNMANAGED_ASSEMBLY_LIST = new string[]
		{
			"AxInterop.WMPLib",
			"Zalvetor.ActiveX.WmpAxLib",
			"Interop.WMPLib",
			"sqlite3",
			"System.Data.SQLite",
			"Devart.Data",
			"Devart.Data.SQLite"
		};

		/// <summary>
		/// Satellite resource assembly names that the resolve handler rewrites to carry the current
		/// language suffix before it tests for ".resources".
		/// </summary>
		private static readonly string[] LocalizationAssembliesTitles = new string[]
		{
			"GlobalResources.resources",
			"Zalvetor.Common.UI.WPF.resources",
			"Common.Licensing.resources",
			"Common.MapLibrary.resources",
			"Common.Resources.resources",
			"System.Windows.Interactivity.resources"
		};

		/// <summary>
		/// Held in static fields so the mutex objects stay referenced after ProgramMain returns.
		/// </summary>
		private static System.Threading.Mutex _programSetupMutex;
		private static System.Threading.Mutex _programMutex;
		/// <summary>
		/// Decides whether assemblies loaded from embedded bytes in the resolve handler also get
		/// their resources appended; it keeps its default of false unless set elsewhere.
		/// </summary>
		private static bool _loadResources;
		/// <summary>
		/// Created in CreateServices; its database file is deleted when the default workitem
		/// unloads.
		/// </summary>
		private static Common.WPF.Services.Thumbnail.ThumbnailDBContainer _thumbnailContainer;
		/// <summary>
		/// Culture name such as "en" or "de", set by InitializeUILocalizationService and read by
		/// GetProperLocalizationAssemblyName during assembly resolution.
		/// </summary>
		private static string _currentLanguage = "en";

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// Runs before any other assembly work, so the legacy binding is in place before
			// libraries that depend on it are loaded.
			SetUseLegacyV2RuntimeActivationPolicy();

			// Both handlers are attached before resources and services load, so every later load
			// appends its resources and every failed lookup goes through
			// CurrentDomain_AssemblyResolve.
			AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			// The main resources must be present before any ResourceService.GetString call, such
			// as the splash status texts.
			LoadResourceService();

			// The native libraries must be in the temp folder before services that need them are
			// created in RunApplication.
			ExtractUnmanagedAssemblies();

			// Must precede ProgramMain because it sets _currentLanguage, which the resolve handler
			// uses to name localized satellite assemblies.
			InitializeUILocalizationService();

			ProgramMain(e.Args);
		}

		private void InitializeUILocalizationService()
		{
			UILocalizationService.Initialize();

			_currentLanguage = UILocalizationService.CurrentCultureInfo.Name;
		}

		private void LoadResourceService()
		{
			ResourceService.AppendMainResource(GlobalResources.Properties.Resources.ResourceManager);
		}

		private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			ResourceService.AppendResources(args.LoadedAssembly);
		}

		[STAThread]
		static void ProgramMain(string[] args)
		{
			_programSetupMutex = new System.Threading.Mutex(true, PROGRAM_SETUP_MUTEX);
			try
			{
				bool newProgramInstance;
				// newProgramInstance is false when another process already holds a mutex with this
				// name.
				_programMutex = new System.Threading.Mutex(true, PROGRAM_MUTEX, out newProgramInstance);
				// Relative paths used later, such as the log file name, then resolve against the
				// executable's folder.
				DirectoryUtil.SetCurrentDirectoryToAssemblyPath();

				// Example: args ["file.ext", "OpenExisting"] while another instance runs forwards
				// "file.ext" and returns. With no running instance, the flag is ignored and a
				// normal start follows.
				if (args.Length > 1)
				{
					if (!newProgramInstance && args[1].ToLower() == OPEN_EXISTIN_FLAG)
						try
						{
							PassDataToExistingProcess(args);
							return;
						}
						catch
						{
							// A failed hand-over also ends this instance without starting the UI.
							return;
						}
				}

				//Registering This way in order for the services to be topmost when closing the splash
				ServiceManager.Register<ISplashServiceProvider>(() => new SplashServiceProvider(ApplicationType.Reader));
				// Fetched once here; RunApplication, InitializeServices and RunWorkspace fetch the
				// same registration to update the status text.
				ISplashServiceProvider splashService = ServiceManager.Get<ISplashServiceProvider>();
				splashService.ShowSplash();

				// Blocks until the main window is shown, so the splash stays visible through all
				// initialization.
				RunApplication(args);

				splashService.CloseSplash();
			}
			catch (Exception ex)
			{
				// The inner attempt saves the crashed session and shows the exception dialog; if
				// that throws, a plain message box shows the message. The outer empty catch keeps
				// even that failure from escaping startup.
				try
				{
					try
					{
						SessionManager.SaveCrashedSession(SaveSessionCommand.PrepareProjectSearches());
						WorkspaceManager.ShowException(ex, ResourceService.GetString("PhysicalExtractionAnalyzerProgramUnhandledException"), true);
					}
					catch
					{
						System.Windows.MessageBox.Show(ex.Message);
					}
				}
				catch
				{
				}
			}

		}

		/// <summary>
		/// Resolves by simple name, in this order: an exact full-name match among loaded
		/// assemblies, then a simple-name match, then an embedded resource, then a DLL in the temp
		/// folder. Returns null whenever nothing is found.
		/// </summary>
		Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			string divName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name.Replace(".dll", "");
			// Returning null tells the runtime this handler does not supply the assembly.
			if (divName == "NHibernate.XmlSerializers")
			{
				return null;
			}

			// Example: with language "de", "GlobalResources.resources" becomes
			// "GlobalResources.resources.de", which passes the next check. With "en" the name is
			// unchanged and null is returned.
			if (LocalizationAssembliesTitles.Contains(divName))
				divName = GetProperLocalizationAssemblyName(divName);

			if (divName.EndsWith(".resources"))
			{
				return null;
			}

			// The simple-name loop lets a request for another version of an already loaded
			// assembly be answered with the loaded one.
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				if (assembly.FullName == args.Name)
					return assembly;
			}

			foreach (Assembly assembly in assemblies)
			{
				if (assembly.FullName.Substring(0, assembly.FullName.IndexOf(',')) == divName)
					return assembly;
			}

			Assembly sisAssemblies = null;
			try
			{
				var documentationResources = new System.Resources.ResourceManager("UFEDReader.Properties.Resources", Assembly.GetExecutingAssembly());
				var separatorExpression = new Regex("[.-]");
				// Example: "Foo.Bar-x" becomes the key "Foo_Bar_x", the same key format used by
				// ExtractUnmanagedAssemblies and SetupLogger.
				var key = separatorExpression.Replace(divName, "_");

				var bytes = (Byte[])documentationResources.GetObject(key);
				if (bytes != null)
				{
					sisAssemblies = Assembly.Load(bytes);
					if (_loadResources)
					{
						LoadAssemblyResources(sisAssemblies);
					}
				}
				else
				{
					// No embedded copy exists, so a DLL of that name in the temp folder is tried,
					// as written by ExtractUnmanagedAssemblies.
					string fullPath = Path.Combine(System.IO.Path.GetTempPath(), divName + ".dll");
					sisAssemblies = Assembly.LoadFrom(fullPath);
				}
			}
			catch (Exception e)
			{
				// Any failure is appended to a log file in the current directory, and null is
				// returned.
				File.AppendAllText("UFEDReader.log", string.Concat(new Object[] { DateTime.Now, Environment.NewLine, e, Environment.NewLine, e.Message, Environment.NewLine }));
			}

			return sisAssemblies;
		}

		private void LoadAssemblyResources(Assembly assembly)
		{
			try
			{
				ResourceService.AppendResources(assembly);
			}
			catch (Exception e)
			{
				// A resource failure is logged only; the assembly returned by the resolve handler
				// is still used.
				File.AppendAllText("UFEDReader.log", DateTime.Now + string.Format("Failed to load assembly resources, assembly: {0}, error: {1}", assembly, e) + Environment.NewLine);
			}
		}

		/// <summary>
		/// English uses the base satellite name; any other language appends ".&lt;culture&gt;".
		/// Example: "Common.Resources.resources" with "fr" becomes "Common.Resources.resources.fr".
		/// </summary>
		private static string GetProperLocalizationAssemblyName(string localizationAssemblyName)
		{
			if (_currentLanguage != "en")
			{
				return localizationAssemblyName + "." + _currentLanguage;
			}

			return localizationAssemblyName;
		}

		static void PassDataToExistingProcess(string[] args)
		{
			ThreadMessaging.IMailBox mailBox = new ThreadMessaging.ProcessMailBox(INTER_PROCESS_MAILBOX,
																				  MAX_FILE_LENGTH);
			Services.Configuration.Interprocess.InterProcessMessage message;
			// Only the first argument is forwarded; the open-existing flag is not sent.
			message.Text = args[0];

			// The message is handed over by assigning Content.
			mailBox.Content = message;
		}

		/// <summary>
		/// The order matters: the logger, then the docking resources, then creation of services,
		/// localization, IO setup, service initialization and finally the workspace.
		/// </summary>
		static void RunApplication(string[] args)
		{
			ISplashServiceProvider splashService = ServiceManager.Get<ISplashServiceProvider>();
			splashService.SetStatus(ResourceService.GetString("SplashScreenInitializingSystem"));

			// Set up before the first ServiceLog lines below so they go to the configured log.
			SetupLogger();
			LoadApplicationResources();

			ServiceLog.Info("#############################################################################");
			ServiceLog.Info("############################# Application Start #############################");
			ServiceLog.Info("#############################################################################");
			ServiceLog.Info("");

			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			splashService.SetStatus(ResourceService.GetString("SplashScreenCreatingServices"));
			CreateServices();
			// Installed after CreateServices, once the services it may use are registered.
			WorkspaceManager.RegisterExceptionBoxForUnhandledExceptions();

			ServiceLog.Info("Creating services");

			// Reset again so relative paths still point at the executable's folder.
			DirectoryUtil.SetCurrentDirectoryToAssemblyPath();

			ServiceLog.Info("Initializing localization");
			ResourceService.SetLanguage(UILocalizationService.CurrentCultureInfo);

			ServiceLog.Info("*****************************************************************************");
			ServiceLog.Info("**************************** Machine Information ****************************");

			// Logs every environment variable of the process as Key=Value lines for diagnostics.
			IDictionary environmentVariables = Environment.GetEnvironmentVariables();
			{
				foreach (System.Collections.DictionaryEntry de in environmentVariables)
					ServiceLog.Info("{0}={1}", de.Key, de.Value);
			}

			ServiceLog.Info("*****************************************************************************");
			ServiceLog.Info("*****************************************************************************");
			ServiceLog.Info("");
			ServiceLog.Info("");

			WorkspaceManager.InitializeIO();
			TraceService.Trace(TraceLevel.Info, string.Format("Program Start {0}", DateTime.Now.ToString("dd-MMM-yy HH:mm:ss")));

			InitializeServices();

			RunWorkspace(args);
		}

		private static void LoadApplicationResources()
		{
			Uri uri = new Uri("pack://application:,,,/UFEDReader;component/DockingResources.xaml", UriKind.RelativeOrAbsolute);
			ResourceDictionary resourceDictionary = new ResourceDictionary() { Source = uri };
			// Merged into the application-wide resources so windows created later in RunWorkspace
			// can use the docking styles.
			Current.Resources.MergedDictionaries.Add(resourceDictionary);
		}

		private static void SetupLogger()
		{
			//Setup logging file
			try
			{
				var documentationResources = new System.Resources.ResourceManager("UFEDReader.Properties.Resources", Assembly.GetExecutingAssembly());
				var separatorExpression = new Regex("[.-]");
				var key = separatorExpression.Replace("UFEDReader.log4net.config", "_");

				// The embedded log4net configuration text is looked up under a key built with the
				// same dot-and-dash to underscore rule.
				string log4net2 = (String)documentationResources.GetObject(key);

				string tempconfigPath = Path.Combine(Path.GetTempPath(), "UFEDReader.log4net.config");
				// Written to a temp file because SetConfigurationFile takes a path; the file is
				// deleted right after that call.
				File.WriteAllText(tempconfigPath, log4net2);
				ServiceLog.SetConfigurationFile(tempconfigPath);
				File.Delete(tempconfigPath);
			}
			catch (Exception e)
			{
				// A failure is logged to a file, and the component name below is still set.
				File.AppendAllText("UFEDReader.log", DateTime.Now + Environment.NewLine + e + Environment.NewLine + e.Message + Environment.NewLine);
			}
			ServiceLog.SetComponentName("UFR");
		}

		private static void CreateServices()
		{
			//Create services no need for service provider cos those are globals anyway

			ServiceManager.Register<Common.WPF.Services.ThumbnailService>(() => new Common.WPF.Services.ThumbnailService());
			// The container's database file gets a fresh unique name from GetTempDBFileName.
			_thumbnailContainer = new Common.WPF.Services.Thumbnail.ThumbnailDBContainer(GetTempDBFileName(), 100);
			ServiceManager.Get<Common.WPF.Services.ThumbnailService>().AddContainer(_thumbnailContainer);
			ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
			// ReaderLicenseService.Instance also backs IVersionUpdateService below, so both
			// interfaces resolve to that one object.
			ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
			ServiceManager.Register<Services.Application.ApplicationService>(() => new Services.Application.ApplicationService(true));
			ServiceManager.Register<EngineService>(() => new EngineService());
			ServiceManager.Register<Zalvetor.Common.Services.Security.FileEncryptionSevice>(() => new Zalvetor.Common.Services.Security.FileEncryptionSevice());

			// One instance backs both registrations, so the interface and the concrete type share
			// the same report state.
			var reportService = new ReportService();

			ServiceManager.Register<IReportExclusionService>(() => reportService);
			ServiceManager.Register<ReportService>(() => reportService);
			ServiceManager.Register<IMediaService>(() => new MediaService());
			ServiceManager.Register<CleanupService>(() => new CleanupService());
			ServiceManager.Register<IZipService>(() => new ZipService());
			ServiceManager.Register<ProjectTreeService>(() => new ProjectTreeService());
			ServiceManager.Register<ChannelService>(() => new ChannelService());
			ServiceManager.Register<SavedSearchEntriesService>(() => new SavedSearchEntriesService());
			ServiceManager.Register<IOfflineMapPackageService>(() => new DummyOfflineMapPackageService());
			ServiceManager.Register<Services.JumpService.IJumpService>(() => new JumpService());
			ServiceManager.Register<IVersionUpdateService>(() => ReaderLicenseService.Instance);
			ServiceManager.Register<IAddressService>(() => new AddressService());
			ServiceManager.Register<IChainManagerService>(() => new ChainManagerService());
			ServiceManager.Register<IDecodingFunctionCatalog>(() => new DecodingFunctionCatalog(new DecodingFunctionBuilder().BuildDecodingFunctionDescriptors()));
			ServiceManager.Register<UfdService>(() => new UfdService());
            // The resolver is created once and captured by the factory, which reads its
            // CatalogPath to build the SQLite connection string.
            CatalogResolver resolver = new CatalogResolver();
            ServiceManager.Register<ChainRepositoryService>(() => new ChainRepositoryService(string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, resolver.CatalogPath), false, false));

            UIChainService.Initialize();
			UIGlobalSearchService.Initialize();
			TimeZoneService.Initialize();

			// Hooks removal of the thumbnail database once the default workitem unloads.
			WorkspaceManager.DefaultWorkitemUnloaded += new EventHandler(WorkspaceManager_DefaultWorkitemUnloaded);
		}

		static void WorkspaceManager_DefaultWorkitemUnloaded(object sender, EventArgs e)
		{
			// Unsubscribes itself so the deletion runs at most once; any delete error is ignored.
			WorkspaceManager.DefaultWorkitemUnloaded -= new EventHandler(WorkspaceManager_DefaultWorkitemUnloaded);
			if (_thumbnailContainer != null)
			{
				try
				{
					File.Delete(_thumbnailContainer.FilePath);
				}
				catch (Exception)
				{
				}
			}
		}

		private static string GetTempDBFileName()
		{
			// GetTempFileName creates an empty file with a unique name; it is renamed to
			// "<guid>.db" in the same folder. Example: "Temp\tmp1A2B.tmp" becomes
			// "Temp\<guid>.db".
			var tempFile = Path.GetTempFileName();
			var fileName = Path.GetFileName(tempFile);

			var dbFile = String.Format("{0}.db", Guid.NewGuid());
			var newFile = tempFile.Replace(fileName, dbFile);

			File.Move(tempFile, newFile);

			return newFile;
		}

		static void InitializeServices()
		{
			// The engine is initialized first, then the configuration and feature services in a
			// fixed sequence, and the report registrations come last.
			ISplashServiceProvider splashService = ServiceManager.Get<ISplashServiceProvider>();

			splashService.SetStatus(ResourceService.GetString("SplashScreenInitializingEngineService"));
			ServiceManager.Get<EngineService>().Initialize();
			splashService.SetStatus(ResourceService.GetString("SplashScreenInitializingServicesConfiguration"));
			Services.Configuration.Interprocess.InterProcessConfigurationService.Initialize();
			FileLoadService.Initialize();
			ApplicationConfigurationService.Initialize();
			TranslationService.Initialize();
			PluginsService.Initialize();
			TagsService.Initialize();
			SearchService.Initialize();
			UserPluginsService.Initialize();
			StartupInitializationsService.Initialize();
			CaseInformationService.Initialize();
			ProjectTaskCancellationService.Initialize();
			ProjectLoadedService.Initialize();
			MultipleReportHelper.RegisterReports();
		}

		static void RunWorkspace(string[] args)
		{
			ISplashServiceProvider splashService = ServiceManager.Get<ISplashServiceProvider>();
			splashService.SetStatus(ResourceService.GetString("SplashScreenCreatingWorkspace"));
			WorkspaceManager.CreateWorkspace();

			// The "Licensing" folder under the application data path is created if it is missing,
			// after the workspace exists and before it is initialized.
			string licensingPath = Path.Combine(ServiceManager.Get<Services.Application.ApplicationService>().ApplicationDataPath, "Licensing");
			if (!Directory.Exists(licensingPath))
				Directory.CreateDirectory(licensingPath);

			splashService.SetStatus(ResourceService.GetString("SplashScreenInitializeWorkspace"));
			WorkspaceManager.InitializeWorkspace();
			// Arguments are handled only after the workspace is initialized.
			WorkspaceManager.HandleArguments(args);

			// Setting MainWindow before Show makes the workspace window the application's main
			// window.
			Current.MainWindow = (Window)WorkspaceManager.MainWindow;
			Current.MainWindow.Show();

			// Opens the files that a second instance hands on (PassDataToExistingProcess).
			PACrossProcessListener.Initialize();
		}

		private static void UnloadApplication()
		{
			if (Current != null)
				 Current.Shutdown();
			WorkspaceManager.UnloadWorkspace();
			// Runs after the application shutdown request and after the workspace unloads.
			ServiceManager.Get<CleanupService>().CleanupOnApplicationClose();
		}

		/// <summary>
		/// Extracts the unmanaged assemblies embedded as resources within the executing assembly,
		/// for the current processor architecture, to the temp folder
		/// </summary>
		static void ExtractUnmanagedAssemblies()
		{
			ServiceLog.Info("Extracting assmeblies");
			string arch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
			// Example: "AMD64" gives index 1, so true; "x86" gives -1, so false.
			bool is64 = arch.IndexOf("64") > 0;

			var documentationResources = new System.Resources.ResourceManager("UFEDReader.Properties.Resources", Assembly.GetExecutingAssembly());
			foreach (string assemblyName in UNMANAGED_ASSEMBLY_LIST)
			{
				try
				{
					string fullPath = Path.Combine(System.IO.Path.GetTempPath(), assemblyName + ".dll");

					string sName = assemblyName + (is64 ? ".x64" : ".x86");
					var separatorExpression = new Regex("[.-]");
					string woBlanks = separatorExpression.Replace(sName, "_");
					byte[] assemblyBytes = (Byte[])documentationResources.GetObject(woBlanks);

					// Overwrites any existing copy. Write failures are logged as warnings and
					// other errors as errors, so one failed library does not stop the others or
					// the startup.
					File.WriteAllBytes(fullPath, assemblyBytes);
				}
				catch (IOException e)
				{
					ServiceLog.Warning("Unmanaged assembly extraction: failed to write to file. Exception: {0}", e + e.Message);
				}
				catch (Exception e)
				{
					ServiceLog.Error(e);
				}
			}
		}

		private static void SetUseLegacyV2RuntimeActivationPolicy()
		{
			var clrRuntimeInfo = (ICLRRuntimeInfo)RuntimeEnvironment.GetRuntimeInterfaceAsObject(Guid.Empty, typeof(ICLRRuntimeInfo).GUID);
			try
			{
				clrRuntimeInfo.BindAsLegacyV2Runtime();
			}
			catch (Exception e)
			{
				// Failure is appended to a log file, and startup continues without the legacy
				// binding.
				File.AppendAllText("UFEDReader.log", DateTime.Now + Environment.NewLine + "Failed in BindAsLegacyV2Runtime" + Environment.NewLine + e + Environment.NewLine + e.Message + Environment.NewLine);
			}
		}
	}
}
