/*
 * Saves and loads the XamDockManager layout through files or streams. It chooses between a
 * per-user layout file and a default layout string held in resources. It also forwards per-model
 * table layout requests to ModelLayoutXmlReader. Initialize must run first, because every layout
 * save or load goes through the stored dock manager. When WorkspaceManager.IsUFEDReader is true,
 * the user file is neither written nor read, so the default layout is used.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Logger;
using Services.Trace;

using Infragistics.Windows.DockManager;

using WPFComponents.ModelPresenter;
using WPFComponents.Workspace;

namespace WPFComponents.Services.Layout
{
    // The namespace WPFComponents.Services.TableLayout would hide the type otherwise.
    using TableLayout = WPFComponents.ModelPresenter.TableLayout;

    public static class LayoutService
    {
        #region Const

        private const string DEFAULT_LAYOUT_FILE = "XamDocManagerDefaultLayout";

        #endregion Const

        #region Data Members

        /// <summary>
        /// Set by Initialize and null until then, so SaveLayout or LoadLayout called earlier throws
        /// NullReferenceException.
        /// </summary>
        static private XamDockManager _dockManager;

        #endregion Data Members

        #region Methods

        public static void Initialize(XamDockManager dockManager)
        {
            _dockManager = dockManager;
        }

        public static void SaveLayout(string path)
        {
            // FileMode.Create truncates an existing file, so each save replaces the previous
            // layout entirely.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                SaveLayout(stream);
            }
        }
        public static void SaveLayout(Stream stream)
        {
            _dockManager.SaveLayout(stream);
        }

        public static void LoadLayout(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                LoadLayout(stream);
            }
        }

        public static void LoadLayout(Stream stream)
        {
            _dockManager.LoadLayout(stream);
        }


        public static void SaveUserLayout()
        {
            if(WorkspaceManager.IsUFEDReader)
                return;

            SaveLayout(GetUserLayoutFile());
        }

        public static void LoadUserLayout()
        {
            if (!WorkspaceManager.IsUFEDReader)
            {
                string userLayoutFile = GetUserLayoutFile();
                // The file must exist and pass IsNewVersionFormat. A file in any other format is
                // skipped rather than handed to LoadLayout.
                if (File.Exists(userLayoutFile) && IsNewVersionFormat(userLayoutFile))
                {
                    try
                    {
                        TraceService.Trace(TraceLevel.Verbose, "Loading user layout: {0}", userLayoutFile);
                        LoadLayout(userLayoutFile);
                        // Returning here skips the default. A missing, skipped or failing user
                        // file falls through to LoadDefaultLayout below.
                        return;
                    }
                    catch (Exception ex)
                    {
                        TraceService.Trace(TraceLevel.Error, "Failed to load user layout '{0}': {1}", userLayoutFile, ex.Message);
                    }
                }
            }

            LoadDefaultLayout();
        }

        /// <summary>
        /// Returns true only when the file parses as XML and its root element is named
        /// xamDockManager. Any open or parse exception yields false instead of propagating.
        /// </summary>
        public static bool IsNewVersionFormat(string userLayoutFile)
        {
            try
            {
                using (FileStream stream = new FileStream(userLayoutFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver keeps the parser from fetching external resources that the
                    // document refers to.
                    doc.XmlResolver = null;
                    doc.Load(stream);
                    XmlElement root = doc.DocumentElement;
                    if (root == null || root.Name != "xamDockManager")
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static void LoadDefaultLayout()
        {
            try
            {
                TraceService.Trace(TraceLevel.Verbose, "Loading default layout");
                // The resource holds the layout XML as text, so it is encoded as UTF-8 bytes and
                // wrapped in a stream for LoadLayout. Any failure is traced and not rethrown.
                var defaultXml = ResourceService.GetString(DEFAULT_LAYOUT_FILE);
                var byteArray = Encoding.UTF8.GetBytes(defaultXml);
                using (var stream = new MemoryStream(byteArray))
                {
                    LoadLayout(stream);
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to load default layout: {0}", ex.Message);
            }
        }

        private static string GetUserLayoutFile()
        {
            // Creates a Layouts folder under ApplicationService.RunPath if needed and names the
            // file after the current user. For example, user name user1 gives
            // Layouts\layout.user1.config.
            string userLayoutPath = Path.Combine(ApplicationService.RunPath, "Layouts");
            if (!Directory.Exists(userLayoutPath))
            {
                Directory.CreateDirectory(userLayoutPath);
            }

            string userName = Environment.UserName;
            string fileName = string.Format("layout.{0}.config", userName);
            string layoutFile = Path.Combine(userLayoutPath, fileName);

            return layoutFile;
        }

        public static TableLayout GetModelLayoutByName(string modelName)
        {
            // Passing false asks for the user's layout, which ModelLayoutXmlReader merges with, or
            // replaces by, the default.
            return GetModelLayoutByName(modelName, false);
        }

        public static TableLayout GetModelLayoutByName(string modelName, bool isDefault)
        {
            return ModelLayoutXmlReader.GetModelLayout(modelName, isDefault);
        }

        public static void SetModelLayout(TableLayout modelLayout)
        {
            // Layouts whose SaveChanges is false are never written to the model layout file.
            if(modelLayout.SaveChanges)
                ModelLayoutXmlReader.SetModelLayout(modelLayout);
        }

        #endregion Methods
    }
}
