/*
 * Saves and restores the docking layout of a XamDockManager. Initialize must register that manager
 * before any save or load, because every overload goes through the static field. Per-user layouts
 * live in a file named after the Windows user name, in a Layouts folder under the run path. Both
 * saving and loading that file are skipped when the application reports IsUFEDReader. Loading
 * checks the file's root element and falls back to a default layout held as a resource string when
 * the check or the load fails, while per-model table layouts are passed through to
 * ModelLayoutXmlReader.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.XPath;
using System.Windows;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Controls;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Trace;
using Zalvetor.Common.UI.WPF;
using Common.Resources;
using Presentation.Utils;
using WPFComponents.ModelPresenter;
namespace Presentation.Services.Layout
{
    public static class LayoutService
    {
        /// <summary>
        /// A resource key read through ResourceService.GetString, not a path on disk.
        /// </summary>
        private const string DEFAULT_LAYOUT_FILE = "XamDocManagerDefaultLayout";

        /// <summary>
        /// Null until Initialize runs, so any save or load called earlier throws a
        /// NullReferenceException.
        /// </summary>
        private static XamDockManager _dockManager;

        public static void Initialize(XamDockManager dockManager)
        {
            _dockManager = dockManager;
        }

        public static void SaveLayout(string path)
        {
            // FileMode.Create truncates an existing layout file, and FileShare.Read still lets
            // other readers open it during the write.
            using (FileStream outputFile = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                SaveLayout(outputFile);
            }
        }

        public static void SaveLayout(Stream stream)
        {
            _dockManager.SaveLayout(stream);
        }

        public static void LoadLayout(string path)
        {
            using (FileStream inputFile = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                LoadLayout(inputFile);
            }
        }

        public static void LoadLayout(Stream stream)
        {
            _dockManager.LoadLayout(stream);
        }

        public static void SaveUserLayout()
        {
            // In reader mode no user layout is ever written.
            if (ServiceManager.Get<ApplicationService>().IsUFEDReader) return;

            SaveLayout(GetUserLayoutFile());
        }

        public static void LoadUserLayout()
        {
            if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
            {
                string userLayoutFile = GetUserLayoutFile();

                // A missing file, or one whose root element is not xamDockManager, is never handed
                // to the dock manager, and the default layout is loaded instead.
                if (File.Exists(userLayoutFile) && IsNewVersionFormat(userLayoutFile))
                {
                    try
                    {
                        TraceService.Trace(TraceLevel.Info, "Loading user layout: {0}", userLayoutFile);
                        LoadLayout(userLayoutFile);
                        // Returning here is the only path that skips the default fallback below.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // The error is only traced, and control drops through to load the default
                        // layout.
                        TraceService.Trace(TraceLevel.Error, "Failed to load user layout '{0}': {1}", userLayoutFile, ex.Message);
                    }
                }
            }

            // Fall back to default layout on any failure
            LoadDefaultLayout();
        }



        public static bool IsNewVersionFormat(string userLayoutFile)
        {
            try
            {
                using (FileStream inputFile = new FileStream(userLayoutFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var xmlDoc = new XmlDocument();
                    // With no resolver, DTDs and external entities referenced by the file are not
                    // fetched while parsing.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(inputFile);
                    XmlElement rootElement = xmlDoc.DocumentElement;
                    if (rootElement == null || rootElement.Name != "xamDockManager")
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Missing, locked or malformed files count as not matching rather than throwing,
                // so the caller simply uses the default.
                return false;
            }
        }


        public static void LoadDefaultLayout()
        {
            try
            {
                TraceService.Trace(TraceLevel.Info, "Loading default layout");

                string defaultLayout = ResourceService.GetString(DEFAULT_LAYOUT_FILE);
                // The resource text is turned into UTF-8 bytes so the same stream overload used
                // for files can read it.
                byte[] bytes = Encoding.UTF8.GetBytes(defaultLayout);
                using (MemoryStream defaultStream = new MemoryStream(bytes))
                {
                    LoadLayout(defaultStream);
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced, so callers of the fallback never see an exception.
                TraceService.Trace(TraceLevel.Error, "Failed to load default layout: {0}", ex.Message);
            }
        }

        private static string GetUserLayoutFile()
        {
            // Creating the folder on first use keeps the FileStream in SaveLayout from failing on
            // a missing directory.
            string layoutPath = Path.Combine(ApplicationService.RunPath, "Layouts");

            if (!Directory.Exists(layoutPath))
            {
                Directory.CreateDirectory(layoutPath);
            }

            string userAlias = Environment.UserName;
            // For example, the user name ops gives layout.ops.config.
            string layoutFile = String.Format("layout.{0}.config", userAlias);

            string userLayoutFile = Path.Combine(layoutPath, layoutFile);

            return userLayoutFile;
        }

        public static TableLayout GetModelLayoutByName(string modelName)
        {
            // Asks for the non-default layout of the model.
            return GetModelLayoutByName(modelName, false);
        }

        public static TableLayout GetModelLayoutByName(string modelName , bool isDefault)
        {
            return ModelLayoutXmlReader.GetModelLayout(modelName, isDefault);
        }

        /// <summary>
        /// Save the layout
        /// </summary>
        public static void SetModelLayout(TableLayout modelLayout)
        {
            // A layout with SaveChanges false is dropped without being written.
            if (modelLayout.SaveChanges)
            {
                ModelLayoutXmlReader.SetModelLayout(modelLayout);
            }
        }
    }
}
