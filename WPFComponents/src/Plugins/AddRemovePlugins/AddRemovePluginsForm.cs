/*
 * Lets the user install plugin packages (dropped on the list or picked in the file dialog), remove
 * or extract user-defined plugins, and view a plugin's status. Each path goes through
 * HandleDraggedFile, which reads the package as signed or as a test plugin and hands it to
 * InstallPlugin. InstallPlugin asks for confirmation, copies the package into the install
 * directory and registers the definition with the chain repository. The button states follow the
 * list selection through OnSelectionChanged, which UninstallPlugins also calls to reset them. When
 * the run box is ticked and a project is active, the installed plugin is stored in PluginToRun,
 * and the install button then closes the form.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Components.AutoStrings;
using Components.PluginList;
using Logic.PluginVerify;
using Logic.Services.Plugins;
using Logic.Services.Project;
using WPFComponents.Plugins.Install;
using ServiceManager = Zalvetor.Common.Services.Infrastructure.ServiceManager;


#endregion

namespace WPFComponents.Plugins.AddRemovePlugins
{
    public partial class AddRemovePluginsForm : AutoStringsForm
    {
        public AddRemovePluginsForm()
        {
            InitializeComponent();
            // Extract acts only on SelectedItems[0], so a single selection keeps both buttons
            // acting on the same plugin.
            listPlugins.MultiSelect = false;
            // HandleDraggedFile sets PluginToRun only when a project is active, so the run option
            // would have no effect without one.
            if (ProjectService.ActiveProject == null)
            {
                chRunPlugin.Enabled = false;
            }
        }

        private void OnRemovePluginClick(object sender, EventArgs e)
        {
            // Tags that are not plugin definitions are dropped here, and UninstallPlugins then
            // keeps only user-defined ones, so built-ins are never removed.
            UninstallPlugins(listPlugins.SelectedItems.OfType<ListViewItem>().Select(x => x.Tag).OfType<PluginDefinition>());
        }

        /// <summary>
        /// Uninstalls all USER DEFINED plugins.
        /// </summary>
        /// <param name="plugs"></param>
        private void UninstallPlugins(IEnumerable<PluginDefinition> plugs)
        {
            // This query is lazy and is evaluated again by each loop below; the list is refreshed
            // only after both loops, so both see the same selection.
            var plugsToRemove = plugs.Where(c => c is UserDefinedPluginDefinition);
            ChainRepositoryService dataman = ServiceManager.Get<ChainRepositoryService>();

            // Repository entries go first; a package file that cannot be deleted is only logged,
            // and its definition stays removed.
            foreach (PluginDefinition p in plugsToRemove)
            {
                dataman.DeletePluginDefinition(p);
            }

            foreach (string path in plugsToRemove.OfType<UserDefinedPluginDefinition>().Select(x => x.PackagePath))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    global::Services.Logger.ServiceLog.Error(ex);
                }
            }

            listPlugins.RefreshItems();
            // The handler reads the list's current selection, not these arguments, so after the
            // refresh the buttons match whatever is still selected.
            OnSelectionChanged(this, new ListViewItemSelectionChangedEventArgs(null, -1, false));
        }

        private void OnPluginsFormLoad(object sender, EventArgs e)
        {
            listPlugins.RefreshItems();
        }

        private void OnShowBuiltinsChanged(object sender, EventArgs e)
        {
            this.listPlugins.ShowBuiltins = this.chkShowBuiltin.Checked;
        }

        private void OnDragDropped(object sender, DragEventArgs e)
        {
            // DragDrop can arrive with data that has no file names, so the same check as DragEnter
            // is repeated.
            if (!CanBeDropped(e.Data))
            {
                return;
            }

            // Only the first file of a multi-file drop is handled.
            string path = GetDragFileName(e.Data);
            HandleDraggedFile(path);
        }

        /// <summary>
        /// Choose what to do with a file, installing takes preference over test run.
        /// </summary>
        /// <param name="path"></param>
        private void HandleDraggedFile(string path)
        {
            PluginDefinition installedPlugin = null;
            // For example, "a.tplug" is read with its signature skipped. "a.splug", or any other
            // name, is first read with a signature check and retried as a test plugin if that read
            // fails on format or signature.
            if (path.EndsWith(".tplug"))
            {
                installedPlugin = GetTestPluginDef(path);
            }
            else
            {
                SignedPlugin splug = GetSignedPlugin(path);
                if (splug != null)
                {
                    installedPlugin = InstallPlugin(path, splug, false);
                }
                else
                { // try to get tplug
                    installedPlugin = GetTestPluginDef(path);
                }
            }

            // installedPlugin is null when a read fails, the prompt is cancelled or the copy
            // fails, and PluginToRun then keeps its earlier value. With several files, the last
            // one installed wins.
            if (installedPlugin != null && this.chRunPlugin.Checked && installedPlugin != null && ProjectService.ActiveProject != null)
            {
                this.PluginToRun = installedPlugin;
            }
        }

        private PluginDefinition GetTestPluginDef(string path)
        {
            PluginDefinition installedPlugin = null;
            SignedPlugin tplug = GetTestPlugin(path);
            if (tplug != null)
            {
                // true makes InstallPlugin create a TestDefinedPluginDefinition instead of a plain
                // user-defined one.
                installedPlugin = InstallPlugin(path, tplug, true);
            }
            return installedPlugin;
        }

        /// <summary>
        /// Set only by HandleDraggedFile and never cleared in this form; a non-null value makes the
        /// install button close the form.
        /// </summary>
        public PluginDefinition PluginToRun { get; set; }

        private SignedPlugin GetTestPlugin(String path)
		{
			SignedPlugin testPlug;
			try
			{
				testPlug = new SignedPlugin(path);
			    // Skip reads the package without checking its signature; any exception, including
			    // an unreadable file, is traced and logged and yields null.
			    testPlug.ReadPlugin(SignatureBehavior.Skip);
			}
			catch (Exception ex)
			{
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, String.Format("Can't load {0} as test plug-in.", path));
                global::Services.Logger.ServiceLog.Error(ex);
				return null;
			}
			return testPlug;
		}

        private SignedPlugin GetSignedPlugin(string path)
		{
			SignedPlugin splug;
			try
			{
				splug = new SignedPlugin(path);
				// Only format and signature failures turn into null; any other exception from the
				// read reaches the caller.
				splug.ReadPlugin(SignatureBehavior.Throw);
			}
            catch (InvalidDataException)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, String.Format("Bad plugin format for {0}.", path));
                return null;
            }
            catch (SignatureException)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, String.Format("Badly signed plugin: {0}.", path));
                return null;
            }
			return splug;
		}

        private PluginDefinition InstallPlugin(string filePath, SignedPlugin splug, bool isTestPlugin)
        {
            PluginInfo info = splug.Info;
            // The package's definition supplies the script path and the parameter list copied
            // below.
            PackagedPlugin package = new PackagedPlugin(splug.InternalPlugin);
            string installPath = PluginsService.InstallDirectory;
            string newFilePath = Path.Combine(installPath, Path.GetFileName(filePath));
            PluginDefinition pluginDef = package.GetPluginDef();

            UserDefinedPluginDefinition installedPlugin = isTestPlugin ? new TestDefinedPluginDefinition() : new UserDefinedPluginDefinition();
            installedPlugin.Name = info.Name;
            installedPlugin.Author = info.Author;
            installedPlugin.Version = info.Version;
            // PackagePath holds the source file while the prompt is shown and is switched to the
            // installed copy only once the user accepts. The hash is taken from the source file.
            installedPlugin.PackagePath = filePath;
            installedPlugin.Hash = GetSignedPluginHash(filePath);
            // The cast requires the package's definition to be a ScriptPluginDefinition and throws
            // InvalidCastException otherwise.
            installedPlugin.ScriptPath = ((ScriptPluginDefinition)pluginDef).ScriptPath;
            foreach (ParameterForPluginDefinition param in pluginDef.Parameters)
            {
                installedPlugin.AddParameter(param.CopyEntity());
            }

            // Guid.Parse throws FormatException when the package Id is not a GUID, before any
            // prompt appears.
            installedPlugin.UniqueId = Guid.Parse(info.Id);
            PluginInstallPrompt installPrompt = new PluginInstallPrompt
            {
                Plugin = installedPlugin
            };

            // A cancel returns null before anything is copied or registered.
            if (installPrompt.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            installedPlugin.PackagePath = newFilePath;
            // An existing file with the same name in the install directory is overwritten. On
            // failure the method returns null and nothing is added to the repository.
            try
            {
                // Will generate an exception upon lack of permissions
                File.Copy(filePath, newFilePath, true);
            }
            catch (Exception exc)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, "Can't install plugin because it couldn't be copied to the plugin dir.");
                global::Services.Logger.ServiceLog.Error(exc);
                return null;
            }

            ChainRepositoryService dataman = ServiceManager.Get<ChainRepositoryService>();
            // The definition is registered only after the copy succeeded, then the list is
            // reloaded to show it.
            dataman.AddPluginDefinition(installedPlugin);

            listPlugins.RefreshItems();

            return installedPlugin;
        }

		private string GetSignedPluginHash(String installPath)
        {
            using (FileStream stream = File.OpenRead(installPath))
            {
                return SignedPlugin.GetHash(stream);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (CanBeDropped(e.Data))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// A file-name entry with at least one path is enough; the extension is not checked, so
        /// files that are not plugins fail later when they are read.
        /// </summary>
        private static bool CanBeDropped(IDataObject data)
        {
            return GetDragFileName(data) != null;
        }

        private static string GetDragFileName(IDataObject data)
        {
            if (data.GetDataPresent("FileNameW"))
            {
                var paths = (string[])data.GetData("FileNameW");
                if (paths.Length > 0)
                {
                    return paths[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Editing of an existing plugin's definition is only available for user defined plugins.
        /// </summary>
        private void OnSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (listPlugins.SelectedItems.Count == 0)
            {
                btnRemovePlugin.Enabled = false;
                btnExtractPlugin.Enabled = false;
                return;
            }

            // Any selected item that is not user-defined disables both buttons; test definitions
            // derive from UserDefinedPluginDefinition and so count as user-defined. Selecting a
            // built-in, for example, disables Remove and Extract.
            if (listPlugins.SelectedItems.OfType<ListViewItem>().Select(x => (PluginDefinition)x.Tag).FirstOrDefault(x => !(x is UserDefinedPluginDefinition)) != null)
            {
                btnRemovePlugin.Enabled = false;
                btnExtractPlugin.Enabled = false;
            }
            else
            {
                btnRemovePlugin.Enabled = true;
                btnExtractPlugin.Enabled = true;
            }
        }

        private void OnDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on empty space hits no item and is ignored.
            ListViewItem item = listPlugins.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }

            var pluginStatus = new PluginStatusForm();
            pluginStatus.SetPlugin((PluginDefinition)item.Tag);
            pluginStatus.ShowDialog();
        }


        private void BtnExtractPluginClick(object sender, EventArgs e)
        {
            if (listPlugins.SelectedItems.Count == 0)
            {
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsNoPluginSelected"));
                return;
            }

            var item = listPlugins.SelectedItems[0];
            var plugin = item.Tag as UserDefinedPluginDefinition;
            // The selected plugin must be user-defined and must load through PluginsService before
            // its package is read.
            if (plugin==null || PluginsService.LoadPlugin(plugin, false) == null)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, "Invalid Plugin");
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsPluginLoadFailed"));
                return;
            }

            var sPlugin = new SignedPlugin(plugin.PackagePath);
            try
            {
                // A signed read is tried first. InvalidDataException retries the read with the
                // signature check skipped, while a SignatureException falls to the general catch
                // and stops extraction.
                sPlugin.ReadPlugin(SignatureBehavior.Throw);
            }
            catch (InvalidDataException)
            {
                sPlugin.ReadPlugin(SignatureBehavior.Skip);
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, String.Format("Failed reading plugin. reason {0}", ex.Message));
                global::Services.Logger.ServiceLog.Error(ex);
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsPluginLoadFailed"));
                return;
            }

            var folderBrowserDialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                Description = ResourceService.GetString("AddRemovePluginsExtractionFolderSelection") 
            };

            // A cancelled folder choice ends here, after the package has already been read.
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {
                var packagedPlugin = new PackagedPlugin(sPlugin.InternalPlugin);
                // Process.Start opens whatever path ExtractCodeTo returns, using its shell
                // association; failures are traced and logged only, with no message box.
                System.Diagnostics.Process.Start(packagedPlugin.ExtractCodeTo(folderBrowserDialog.SelectedPath));
                 global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Info, "Extracted data for Plugin");
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, ex.Message);
                global::Services.Logger.ServiceLog.Error(ex);
            }
        }

        private void BtnInstallPlugin_Click(object sender, EventArgs e)
        {
            // With auto-run ticked, only one file can be picked, so PluginToRun refers to that
            // single package.
            openFileDialog.Multiselect = (!chRunPlugin.Checked);
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                //Process the dialog results
                foreach (string filename in openFileDialog.FileNames)
                {
                    HandleDraggedFile(filename);
                }

                // The form closes as soon as any file in the batch was marked to run.
                if (PluginToRun != null)
                {
                    this.Close();
                }
            }
        }
    }
}
