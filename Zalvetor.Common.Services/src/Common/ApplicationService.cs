using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Zalvetor.Common.Services.Interfaces;

namespace Zalvetor.Common.Services.Common
{
    public class ApplicationService : IApplicationService
    {
        private const string COMPANY = "Zalvetor Mobile Synchronization";

        private string _productName;
        private string _company;
        private string _title;

        public ApplicationService()
        {
        }

        /// <summary>
        /// The name of the product.
        /// caches the result
        /// </summary>
        public string ProductName { get {
            if (!String.IsNullOrEmpty(_productName))
                return _productName;
            AssemblyProductAttribute product = GetAssemblyAttribute<AssemblyProductAttribute>();

            return _productName = product == null ? String.Empty : product.Product;
        } }
        /// <summary>
        /// The name of the company.
        /// caches the result
        /// </summary>
        public string Company { get {
            if (!String.IsNullOrEmpty(_company))
                return _company;
            AssemblyCompanyAttribute company = GetAssemblyAttribute<AssemblyCompanyAttribute>();

            return _company = company == null ? String.Empty : company.Company;
        } }

        /// <summary>
        /// The title of the application.
        /// caches the result
        /// </summary>
        public string Title { get {
            if (!String.IsNullOrEmpty(_title))
                return _title;
            AssemblyTitleAttribute title = GetAssemblyAttribute<AssemblyTitleAttribute>();

            return _title = title != null ? title.Title :
                            Path.GetFileNameWithoutExtension(EntryAssembly.CodeBase);
        } }

        /// <summary>
        /// The copyright information of the product.
        /// </summary>
        public string Copyright { get {
            AssemblyCopyrightAttribute copyright = GetAssemblyAttribute<AssemblyCopyrightAttribute>();
            return copyright != null ? copyright.Copyright : String.Empty;
        } }

        /// <summary>
        /// Gets the application's version.
        /// </summary>
        public Version Version {  get { return EntryAssembly.GetName().Version; } }

        /// <summary>
        /// The directory of the entry assembly.
        /// </summary>
        public string RunPath { get { return Path.GetDirectoryName(EntryAssembly.Location); } }

        /// <summary>
        /// The application's entry assembly.
        /// </summary>
        public Assembly EntryAssembly { get { return Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly(); } }

        /// <summary>
        /// Checks if the application is currently running in a designer.
        /// </summary>
        public bool IsDesignMode { get; private set; }

        /// <summary>
        /// Gets whether the OS is a 64 bit OS.
        /// </summary>
        public bool Is64Bit { get { return Environment.Is64BitOperatingSystem; } }

        public string ApplicationDataPath { get {
                var dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                return Path.Combine(dir, COMPANY, ProductName);
            } }
        public string PublicApplicationDataPath { get {
                var dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(dir, COMPANY, ProductName);
            } }

        public string LicensingPath { get {
                var dir = Path.Combine(ApplicationDataPath, "Licensing");
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                return dir;
            } }
        public string ProgramFilesDir { get {
                var Enviromentvar = Is64Bit ? "ProgramFiles(x86)" : "ProgramFiles";
                return Environment.GetEnvironmentVariable(Enviromentvar);
            } }

        private T GetAssemblyAttribute<T>() where T : Attribute
        {
            return EntryAssembly.GetCustomAttributes(typeof(T), false).FirstOrDefault() as T;
        }
    }
}
