/*
 * Lets the user view, install, remove and extract plugin packages around a single plugin list.
 * Files arrive either by a drop on the list or through the open-file dialog, and both go through
 * HandleDraggedFile. It reads the package as signed or as a test plugin; InstallPlugin then asks
 * the user to confirm, copies the file into the install directory and registers the definition in
 * the chain repository. Removal deletes the repository entry before the package file, and every
 * selection change decides whether Remove and Extract are enabled. When run-after-install is
 * checked and a project is active, the installed definition is left in PluginToRun.
 */
namespace Presentation.Plugins.AddRemovePlugins
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Zalvetor.Common.Services.Infrastructure;
    using Zalvetor.Physical.Chains;
    using Zalvetor.Physical.Chains.Domain;
    using Components.AutoStrings;
    using Logic.PluginVerify;
    using Logic.Services.Plugins;
    using Services.Logger;
    using Services.Trace;
    using Components.PluginList;
    using Common.Resources;
    using Logic.Services.Project;
    using Presentation.Plugins.Install;
    

    public class AddRemovePluginsForm : AutoStringsForm
    {
        #region Private fields

        private IContainer components;
        private Label lblDragHere;
        private Button btnRemovePlugin;
        private ImageList imageList;
        private CheckBox chkShowBuiltin;
        /// <summary>
        /// Each item's Tag holds the PluginDefinition it shows; the selection, removal, extraction
        /// and double-click handlers all read it from there.
        /// </summary>
        private DbPluginList listPlugins;
        private Button btnExtractPlugin;
        /// <summary>
        /// Besides requesting a run, this box switches off multiple selection in the open-file
        /// dialog while it is checked.
        /// </summary>
        private CheckBox chRunPlugin;
        private Button btnInstallPlugin;
        private OpenFileDialog openFileDialog;

        #endregion

        #region Constructors

        public AddRemovePluginsForm()
        {
            this.InitializeComponent();
            
            // With single selection, Extract only ever has one item to act on, and Remove deletes
            // at most one plugin per click.
            this.listPlugins.MultiSelect = false;
            if (ProjectService.ActiveProject == null)
            {
                // If there is no project, cancel the run user plugin
                this.chRunPlugin.Enabled = false;
            }
           
        }
        

        #endregion

        private void OnRemovePluginClick(object sender, EventArgs e)
        {
            // Items whose Tag is not a PluginDefinition are dropped by OfType before uninstalling.
            this.UninstallPlugins(
                this.listPlugins.SelectedItems.OfType<ListViewItem>().Select(x => x.Tag).OfType<PluginDefinition>());
        }

        private void UninstallPlugins(IEnumerable<PluginDefinition> plugs)
        {
            // Built-in definitions are skipped here; only user-defined ones, test plugins
            // included, are removed. The query is lazy and is evaluated again for the file
            // deletion below.
            IEnumerable<PluginDefinition> userDefinedDefinitions = plugs.Where(c => c is UserDefinedPluginDefinition);
            ChainRepositoryDataManager repoManager = ServiceManager.Get<ChainRepositoryDataManager>();

            // Delete from repository
            foreach (PluginDefinition def in userDefinedDefinitions)
                repoManager.DeletePluginDefinition(def);

            // Delete user plugin files
            IEnumerable<string> paths = userDefinedDefinitions.OfType<UserDefinedPluginDefinition>().Select(x => x.PackagePath);
            // The repository entries are already gone at this point, so a failed file deletion is
            // only logged and the loop moves on, leaving that file on disk.
            foreach (string path in paths)
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }
            }


            this.listPlugins.RefreshItems();

            // Clear out the selection (so the remove button isn't indefinitely enabled)
            this.OnSelectionChanged(this, new ListViewItemSelectionChangedEventArgs(null, -1, false));

        }

        private void OnPluginsFormLoad(object sender, EventArgs e)
        {
            // Fills the list when the form first appears; the designer starts it with an empty
            // Plugins array.
            this.listPlugins.RefreshItems();
        }

        private void OnShowBuiltinsChanged(object sender, EventArgs e)
        {
            // Shows or hides built-in plugins in the list; Remove and Extract stay disabled for
            // those in any case.
            this.listPlugins.ShowBuiltins = this.chkShowBuiltin.Checked;
        }

        private void OnDragDropped(object sender, DragEventArgs e)
        {
            // The drop is checked again here and is ignored without a message if no file name can
            // be read.
            if (!CanBeDropped(e.Data))
            {
                return;
            }

            // Only the first of several dropped files is installed.
            string dragFile = GetDragFileName(e.Data);
            this.HandleDraggedFile(dragFile);
        }

        /// <summary>
        /// Install the plug-in
        /// </summary>
        /// <param name="path">Plugin path</param>
        private void HandleDraggedFile(string path)
        {
            PluginDefinition def = null;

            // The match is case-sensitive, so "a.TPLUG" takes the signed path below and reaches
            // the test-plugin reader only if the signed read fails on format rather than on
            // signature.
            if (path.EndsWith(".tplug"))
            {
                def = this.GetTestPluginDef(path);
            }
            else
            {
                bool badSignature;
                // There are three outcomes. A valid signed package installs as a normal plugin. A
                // format error returns null with badSignature false, and the file is retried as a
                // test plugin. A signature failure sets badSignature, and nothing is installed.
                SignedPlugin signedPlugin = this.ReadSignedPlugin(path, out badSignature);
                if (signedPlugin != null)
                {
                    def = this.InstallPlugin(path, signedPlugin, false);
                }
                else if (!badSignature)
                {
                    def = this.GetTestPluginDef(path);
                }

            }
            // Need this flag to RunPlugin() after we close the Form
            if (def != null && def != null && this.chRunPlugin.Checked && def != null
                && ProjectService.ActiveProject != null)
                this.PluginToRun = def;
        }

        private PluginDefinition GetTestPluginDef(string path)
        {
            PluginDefinition def = null;
            SignedPlugin testPlugin = this.GetTestPlugin(path);
            if (testPlugin != null)
            {
                def = this.InstallPlugin(path, testPlugin, true);
            }
            return def;
        }

        /// <summary>
        /// HandleDraggedFile sets this only when a definition was installed, run-after-install is
        /// checked and a project is active; the install button closes the form once it is non-null.
        /// </summary>
        public PluginDefinition PluginToRun { get; set; }

        /// <summary>
        /// Returns a 'SignedPlugin' representing the plugin file at the given
        /// path, or <c>null</c> if there was an error extracting the plugin info
        /// from the file.
        /// </summary>
        /// <param name="path">A string containing path to the plugin file</param>
        /// <returns>The signed plugin or null</returns>
        private SignedPlugin GetTestPlugin(string path)
        {
            SignedPlugin splug;

            try
            {
                splug = new SignedPlugin(path);
                // ForceUnsigned reads the package without a signature check, and any exception
                // raised here is logged and turned into null.
                splug.ReadPlugin(SignatureBehavior.ForceUnsigned);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Can't load {0} as test plug-in.", path));
                ServiceLog.Error(e);
                return null;
            }

            return splug;
        }

        /// <summary>
        /// Returns a 'SignedPlugin' representing the plugin file at the given
        /// path, or <c>null</c> if there was an error extracting the plugin info
        /// from the file.
        /// </summary>
        /// <param name="path">A string containing path to the plugin file</param>
        /// <returns>The signed plugin or null</returns>
        private SignedPlugin GetSignedPlugin(string path)
        {
            bool badSignature;
            return this.ReadSignedPlugin(path, out badSignature);
        }

        /// <summary>
        /// Unlike GetTestPlugin, this turns only InvalidDataException and SignatureException into
        /// null; any other exception reaches the caller.
        /// </summary>
        private SignedPlugin ReadSignedPlugin(string path, out bool badSignature)
        {
            SignedPlugin splug;
            badSignature = false;

            try
            {
                splug = new SignedPlugin(path);
                splug.ReadPlugin(SignatureBehavior.Check);
            }
            catch (InvalidDataException)
            {
                // Means the level of parsing was too high and the validations did not pass.
                // Usually due to a badly serialized data but we make the possibility of a fake plugin somewhat
                // smaller since we need to add something to the plugin ourself.
                TraceService.Trace(TraceLevel.Error, string.Format("Bad plugin format for {0}.", path));
                return null;
            }
            catch (SignatureException)
            {
                // The signature was bad.
                TraceService.Trace(TraceLevel.Error, string.Format("Badly signed plugin: {0}.", path));
                badSignature = true;
                return null;
            }

            return splug;
        }

        private PluginDefinition InstallPlugin(string filePath, SignedPlugin splug, bool isTestPlugin)
        {
            PluginInfo info = splug.Info;

            PackagedPlugin package = new PackagedPlugin(splug.InternalPlugin);
            string dir = PluginsService.InstallDirectory;
            // The installed copy keeps the source file name, so "D:\Downloads\sample.splug"
            // becomes InstallDirectory\sample.splug, and the copy below overwrites an existing
            // file of that name.
            string installedPath = Path.Combine(dir, Path.GetFileName(filePath));
            // The package's definition must be a ScriptPluginDefinition, or the cast made when
            // copying ScriptPath throws.
            PluginDefinition pluginDef = package.GetPluginDef();

            
            // Test plugins get a TestDefinedPluginDefinition, which is still a
            // UserDefinedPluginDefinition, so removal and extraction treat both alike.
            UserDefinedPluginDefinition pluginDefinition = isTestPlugin ? new TestDefinedPluginDefinition() : new UserDefinedPluginDefinition();

            // Read info to plugin def
            pluginDefinition.Name = info.Name;
            pluginDefinition.Author = info.Author;
            pluginDefinition.Version = info.Version;
            // The path points at the source file while the prompt is shown; it is switched to the
            // installed path only after the user accepts.
            pluginDefinition.PackagePath = filePath;
            // The hash is taken from the source file, before the copy is made.
            pluginDefinition.Hash = this.GetSignedPluginHash(filePath);

            // Copy the script file and parameters
            pluginDefinition.ScriptPath = ((ScriptPluginDefinition)pluginDef).ScriptPath;
            foreach (var param in pluginDef.Parameters)
                pluginDefinition.AddParameter(param.CopyEntity());

            // info.Id must parse as a GUID, or Guid.Parse throws before the prompt appears.
            pluginDefinition.UniqueId = Guid.Parse(info.Id);

            var pluginStatus = new PluginInstallPrompt
                                                     {
                                                         Plugin = pluginDefinition
                                                     };
            // Cancelling leaves no trace: no file is copied and the repository is unchanged.
            if (pluginStatus.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            pluginDefinition.PackagePath = installedPath;

            // If the copy fails, the definition is not registered and null is returned.
            try
            {
                File.Copy(filePath, installedPath, true);
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Can't install plugin because it couldn't be copied to the plugin dir.");
                ServiceLog.Error(ex);
                return null;
            }

            ChainRepositoryDataManager repoMan = ServiceManager.Get<ChainRepositoryDataManager>();
            // The definition is registered only after the file is in place, and the refresh then
            // shows it in the list.
            repoMan.AddPluginDefinition(pluginDefinition);

            this.listPlugins.RefreshItems();

            return pluginDefinition;
        }

        private string GetSignedPluginHash(string installPath)
        {
            // The file is opened for reading and closed by the using block once the hash has been
            // computed.
            using (FileStream pluginFileStream = File.OpenRead(installPath))
            {
                return SignedPlugin.GetHash(pluginFileStream);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (CanBeDropped(e.Data))
            {
                // Copy is the only effect offered; with None the cursor shows no-drop and DragDrop
                // is not raised.
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private static bool CanBeDropped(IDataObject data)
        {
            return GetDragFileName(data) != null;
        }

        private static string GetDragFileName(IDataObject data)
        {
            // Only the "FileNameW" format is read, so a missing format or an empty array gives
            // null and the drop is refused.
            if (data.GetDataPresent("FileNameW"))
            {
                string[] files = (string[])data.GetData("FileNameW");
                if (files.Length > 0)
                {
                    return files[0];
                }
            }
            return null;
        }

        /// <summary>
        /// The event arguments are ignored and the state is rebuilt from SelectedItems, which is
        /// why UninstallPlugins can call this with placeholder arguments.
        /// </summary>
        private void OnSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (this.listPlugins.SelectedItems.Count == 0)
            {
                this.btnRemovePlugin.Enabled = false;
                this.btnExtractPlugin.Enabled = false;
            }
            else
            {
                // Check if we have any none UserDefined plugins.
                if (this.listPlugins.SelectedItems.OfType<ListViewItem>().Select(x => (PluginDefinition)x.Tag).FirstOrDefault(x => !(x is UserDefinedPluginDefinition)) != null)
                {
                    // Any built-in item in the selection disables both buttons, since only
                    // user-defined plugins have a package file to delete or extract.
                    this.btnRemovePlugin.Enabled = false;
                    this.btnExtractPlugin.Enabled = false;
                }
                else
                {
                    this.btnRemovePlugin.Enabled = true;
                    this.btnExtractPlugin.Enabled = true;
                }
            }
        }

        private void OnDoubleClick(object sender, MouseEventArgs e)
        {
            // Hit-tests the double-click position, so a double click on empty space opens nothing.
            ListViewItem item = this.listPlugins.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }

            var statusForm = new PluginStatusForm();
            statusForm.SetPlugin((PluginDefinition)item.Tag);

            // The status form is shown modally, and nothing is read back from it.
            statusForm.ShowDialog();
        }

        private void BtnExtractPluginClick(object sender, EventArgs e)
        {
            if (this.listPlugins.SelectedItems.Count == 0)
            {
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsNoPluginSelected"));
                return;
            }

            ListViewItem item = this.listPlugins.SelectedItems[0];
            UserDefinedPluginDefinition pluginDef = item.Tag as UserDefinedPluginDefinition;

            // LoadPlugin must succeed before extraction; on failure the load-failed message is
            // shown and the package is never read.
            if (pluginDef == null || PluginsService.LoadPlugin(pluginDef, false) == null)
            {
                TraceService.Trace(TraceLevel.Error, "Invalid Plugin");
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsPluginLoadFailed"));
                return;
            }

            // Load the plugin
            SignedPlugin plugin = new SignedPlugin(pluginDef.PackagePath);
            try
            {
                // The package is read with a signature check; if it fails as bad data it is read
                // again without the check, while a signature failure falls to the general handler
                // below.
                plugin.ReadPlugin(SignatureBehavior.Check);
            }
            catch (InvalidDataException)
            {
                plugin.ReadPlugin(SignatureBehavior.ForceUnsigned);
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Failed reading plugin. reason {0}", ex.Message));
                ServiceLog.Error(ex);
                MessageBox.Show(ResourceService.GetString("AddRemovePluginsPluginLoadFailed"));
                return;
            }

            FolderBrowserDialog folderDialog = new FolderBrowserDialog
                                                      {
                                                          ShowNewFolderButton = true,
                                                          Description = ResourceService.GetString("AddRemovePluginsExtractionFolderSelection")
                                                      };

            // Cancelling the folder dialog ends the handler without extracting anything.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                PackagedPlugin package;
                try
                {
                    // Wrap the plugin with the helper
                    package = new PackagedPlugin(plugin.InternalPlugin);

                    // Export to selected dir and open it.
                    System.Diagnostics.Process.Start(package.ExtractCodeTo(folderDialog.SelectedPath));
                    // The value returned by ExtractCodeTo is passed to Process.Start, which opens
                    // it through the shell; any failure is traced and logged, but no message box
                    // is shown.
                    TraceService.Trace(TraceLevel.Info, "Extracted data for Plugin");
                }
                catch (Exception ex)
                {
                    TraceService.Trace(TraceLevel.Error, ex.Message);
                    ServiceLog.Error(ex);
                    return;
                }
            }
        }

        private void BtnInstallPlugin_Click(object sender, EventArgs e)
        {
            // With run-after-install checked only one file can be picked, so a single install
            // decides PluginToRun.
            this.openFileDialog.Multiselect = !this.chRunPlugin.Checked; // Can only run one plugin at a time

            if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            // Files are handled in order, and each one shows its own install prompt.
            foreach (string fileName in this.openFileDialog.FileNames)
            {
                this.HandleDraggedFile(fileName);
            }

            // Closing the form is what hands the chosen plugin over; a drop on the list sets
            // PluginToRun too, but it does not close the form.
            if (PluginToRun != null)
                Close(); // Close the form for the plugin to launch, quite ugly method.
        }

        #region Dispose

        /// <summary>
        /// Releases the designer components, such as the image list, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Besides placing the controls, it lets the list accept drops, wires the
        /// list's drag, selection and double-click events to this form's handlers, and limits the
        /// open-file dialog to .tplug and .splug files.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRemovePluginsForm));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.lblDragHere = new System.Windows.Forms.Label();
            this.btnRemovePlugin = new System.Windows.Forms.Button();
            this.chkShowBuiltin = new System.Windows.Forms.CheckBox();
            this.listPlugins = new Components.PluginList.DbPluginList();
            this.btnExtractPlugin = new System.Windows.Forms.Button();
            this.chRunPlugin = new System.Windows.Forms.CheckBox();
            this.btnInstallPlugin = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "plugin");
            this.imageList.Images.SetKeyName(1, "builtin");
            // 
            // lblDragHere
            // 
            this.lblDragHere.AutoSize = true;
            this.lblDragHere.Location = new System.Drawing.Point(12, 12);
            this.lblDragHere.Margin = new System.Windows.Forms.Padding(3);
            this.lblDragHere.Name = "lblDragHere";
            this.lblDragHere.Size = new System.Drawing.Size(177, 13);
            this.lblDragHere.TabIndex = 1;
            this.lblDragHere.Text = ResourceService.GetString("AddRemovePluginsDragHere");
            // 
            // btnRemovePlugin
            // 
            this.btnRemovePlugin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemovePlugin.Enabled = false;
            this.btnRemovePlugin.Location = new System.Drawing.Point(505, 329);
            this.btnRemovePlugin.Margin = new System.Windows.Forms.Padding(8);
            this.btnRemovePlugin.Name = "btnRemovePlugin";
            this.btnRemovePlugin.Size = new System.Drawing.Size(98, 23);
            this.btnRemovePlugin.TabIndex = 2;
            this.btnRemovePlugin.Text = ResourceService.GetString("AddRemovePluginsRemove");
            this.btnRemovePlugin.UseVisualStyleBackColor = true;
            this.btnRemovePlugin.Click += new System.EventHandler(this.OnRemovePluginClick);
            // 
            // chkShowBuiltin
            // 
            this.chkShowBuiltin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowBuiltin.AutoSize = true;
            this.chkShowBuiltin.Location = new System.Drawing.Point(11, 310);
            this.chkShowBuiltin.Name = "chkShowBuiltin";
            this.chkShowBuiltin.Size = new System.Drawing.Size(239, 17);
            this.chkShowBuiltin.TabIndex = 3;
            this.chkShowBuiltin.Text = ResourceService.GetString("AddRemovePluginsShowBuiltinPlugins");
            this.chkShowBuiltin.UseVisualStyleBackColor = true;
            this.chkShowBuiltin.CheckedChanged += new System.EventHandler(this.OnShowBuiltinsChanged);
            // 
            // listPlugins
            // 
            this.listPlugins.AllowDrop = true;
            this.listPlugins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listPlugins.Filter = null;
            this.listPlugins.FullRowSelect = true;
            this.listPlugins.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listPlugins.Location = new System.Drawing.Point(11, 31);
            this.listPlugins.Name = "listPlugins";
            this.listPlugins.Plugins = new Zalvetor.Physical.Chains.Domain.PluginDefinition[0];
            this.listPlugins.ShowBuiltins = false;
            this.listPlugins.Size = new System.Drawing.Size(592, 273);
            this.listPlugins.TabIndex = 4;
            this.listPlugins.UseCompatibleStateImageBehavior = false;
            this.listPlugins.View = System.Windows.Forms.View.Details;
            this.listPlugins.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClick);
            this.listPlugins.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDropped);
            this.listPlugins.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnSelectionChanged);
            this.listPlugins.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            // 
            // btnExtractPlugin
            // 
            this.btnExtractPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExtractPlugin.Enabled = false;
            this.btnExtractPlugin.Location = new System.Drawing.Point(374, 329);
            this.btnExtractPlugin.Name = "btnExtractPlugin";
            this.btnExtractPlugin.Size = new System.Drawing.Size(120, 23);
            this.btnExtractPlugin.TabIndex = 5;
            this.btnExtractPlugin.Text = ResourceService.GetString("AddRemovePluginsExtractPlugin");
            this.btnExtractPlugin.UseVisualStyleBackColor = true;
            this.btnExtractPlugin.Click += new System.EventHandler(this.BtnExtractPluginClick);
            // 
            // chRunPlugin
            // 
            this.chRunPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chRunPlugin.AutoSize = true;
            this.chRunPlugin.Location = new System.Drawing.Point(11, 333);
            this.chRunPlugin.Name = "chRunPlugin";
            this.chRunPlugin.Size = new System.Drawing.Size(242, 17);
            this.chRunPlugin.TabIndex = 6;
            this.chRunPlugin.Text = ResourceService.GetString("PluginsAutomaticallyRunAddedPlugin");
            this.chRunPlugin.UseVisualStyleBackColor = true;
            // 
            // btnInstallPlugin
            // 
            this.btnInstallPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInstallPlugin.Location = new System.Drawing.Point(289, 329);
            this.btnInstallPlugin.Name = "btnInstallPlugin";
            this.btnInstallPlugin.Size = new System.Drawing.Size(79, 23);
            this.btnInstallPlugin.TabIndex = 7;
            this.btnInstallPlugin.Text = ResourceService.GetString("AddRemovePluginsInstall");
            this.btnInstallPlugin.UseVisualStyleBackColor = true;
            this.btnInstallPlugin.Click += new System.EventHandler(this.BtnInstallPlugin_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Plugins|*.tplug;*.splug|Test plugin|*.tplug|Sign plugin|*.splug";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // AddRemovePluginsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 359);
            this.Controls.Add(this.btnInstallPlugin);
            this.Controls.Add(this.chRunPlugin);
            this.Controls.Add(this.btnExtractPlugin);
            this.Controls.Add(this.listPlugins);
            this.Controls.Add(this.chkShowBuiltin);
            this.Controls.Add(this.lblDragHere);
            this.Controls.Add(this.btnRemovePlugin);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AddRemovePluginsForm";
            this.Text = ResourceService.GetString("AddRemovePluginsTitle");
            this.Load += new System.EventHandler(this.OnPluginsFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
