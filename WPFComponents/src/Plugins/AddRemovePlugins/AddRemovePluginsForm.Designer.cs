namespace WPFComponents.Plugins.AddRemovePlugins
{
    partial class AddRemovePluginsForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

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
            this.lblDragHere.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsDragHere");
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
            this.btnRemovePlugin.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsRemove");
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
            this.chkShowBuiltin.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsShowBuiltinPlugins");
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
            this.btnExtractPlugin.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsExtractPlugin");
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
            this.chRunPlugin.Text = Common.Resources.ResourceService.GetString("PluginsAutomaticallyRunAddedPlugin");
            this.chRunPlugin.UseVisualStyleBackColor = true;
            // 
            // btnInstallPlugin
            // 
            this.btnInstallPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInstallPlugin.Location = new System.Drawing.Point(289, 329);
            this.btnInstallPlugin.Name = "btnInstallPlugin";
            this.btnInstallPlugin.Size = new System.Drawing.Size(79, 23);
            this.btnInstallPlugin.TabIndex = 7;
            this.btnInstallPlugin.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsInstall");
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
            this.Text = Common.Resources.ResourceService.GetString("AddRemovePluginsTitle");
            this.Load += new System.EventHandler(this.OnPluginsFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblDragHere;
        private System.Windows.Forms.Button btnRemovePlugin;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.CheckBox chkShowBuiltin;
        private Components.PluginList.DbPluginList listPlugins;
        private System.Windows.Forms.Button btnExtractPlugin;
        private System.Windows.Forms.CheckBox chRunPlugin;
        private System.Windows.Forms.Button btnInstallPlugin;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
