/*
 * Keeps per-model table layouts, both pane placement and column settings, in one XML file under
 * ApplicationService.UserConfigurationPath, and keeps that file in step with a default layout set.
 * The defaults come from a ModelLayouts application resource when WorkspaceManager.IsUFEDReader is
 * true, and from a ModelLayouts.xml manifest resource otherwise; either source seeds the user file
 * when it is missing. GetModelLayout reads a model's Layout element from both the user and default
 * sources, then merges them or replaces an older user version. SetModelLayout serializes a layout
 * with GetXmlLayout and swaps it into the user file. Both public methods run under one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.XPath;

using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Logger;

using Common.Resources;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;
using WPFComponents.Workspace;


namespace WPFComponents.Services.Layout
{
    // The namespace WPFComponents.Services.TableLayout would hide the type otherwise.
    using TableLayout = WPFComponents.ModelPresenter.TableLayout;

    static class ModelLayoutXmlReader
    {
        #region Consts

        private const string DefaultModelLayoutResourceFileName = "ModelLayouts.xml";

        /// <summary>
        /// Attribute and element names shared by GetXmlLayout and GetLayout, so changing one
        /// changes the stored format in both directions and leaves existing files unreadable for
        /// that attribute.
        /// </summary>
        private const string XmlColumnName = "Name";
        private const string XmlColumnTitle = "Title";
        private const string XmlColumnHeaderTemplate = "HeaderTemplate";
        private const string XmlColumnBinding = "Binding";
        private const string XmlColumnCanSort = "CanSort";
        private const string XmlColumnCellTemplate = "CellTemplate";
        private const string XmlColumnMinSize = "MinSize";
        private const string XmlColumnMaxSize = "MaxSize";
        private const string XmlColumnSize = "Size";
        private const string XmlColumnIsVisibile = "IsVisibile";
        private const string XmlColumnIsSystem = "IsSystem";
        private const string XmlColumnCanHide = "CanHide";
        private const string XmlColumnIsField = "IsField";
        private const string XmlColumnIsFilterable = "IsFilterable";
        private const string XmlColumnIsEnabled = "IsEnabled";
        private const string XmlPanes = "Panes";
        private const string XmlPane = "Pane";
        private const string XmlPaneContentType = "ContentType";
        private const string XmlPaneSize = "Size";
        private const string XmlPaneIsOpen = "IsOpen";
        private const string XmlPaneLocation = "Location";

        /// <summary>
        /// Read from the Layouts root element of each file. Comparing this value between the user
        /// and default files decides whether the user file is replaced.
        /// </summary>
        private const string XmlLayoutVersion = "Ver";


        private const string XmlColumnRule = "ColumnRule";

        private const string XmlLayout = "Layout";
        private const string XmlLayouts = "Layouts";
        private const string XmlModelName = "ModelName";
        private const string XmlColumns = "Columns";
        private const string XmlColumn = "Column";
        #endregion

        #region Data members

        /// <summary>
        /// Serializes GetModelLayout and SetModelLayout, so reading, recreating and rewriting the
        /// shared user file do not overlap within this process.
        /// </summary>
        private static readonly object ThreadSafeLock = new object();
        /// <summary>
        /// Computed once, when the type is first used. Both the read path and the write path target
        /// this file.
        /// </summary>
        private static string UserFileLocation = Path.Combine(ApplicationService.UserConfigurationPath, DefaultModelLayoutResourceFileName);

        #endregion

        #region Properties

        private static bool IsUserFileExists
        {
            // Checked on every call, so a file deleted while the program runs is recreated by the
            // next GetModelLayout or SetModelLayout.
            get { return File.Exists(UserFileLocation); }
        }

        #endregion Properties

        #region Private Static Methods

        /// <summary>
        /// Builds a detached Layout element for one model in the given document, with a ModelName
        /// attribute, an optional Panes child and a Columns child. CanSort, CanHide, IsEnabled and
        /// IsVisible are written only when false. IsField, IsFilterable and IsSystem are written
        /// only when true. For CanSort, IsEnabled and IsVisible this matches GetLayout, which
        /// treats a missing attribute as true, with IsVisible following IsEnabled.
        /// </summary>
        private static XmlElement GetXmlLayout(XmlDocument xmlDoc, TableLayout layout)
        {
            XmlElement xmlLayout = xmlDoc.CreateElement(XmlLayout);

            XmlAttribute attribute = xmlDoc.CreateAttribute(XmlModelName);
            attribute.Value = layout.LayoutName;
            xmlLayout.Attributes.Append(attribute);

            XmlElement panesElement = xmlDoc.CreateElement(XmlPanes);
            bool shouldAddPanesNodeToXml = false;
            foreach (KeyValuePair<PaneTypes, PaneLayout> pane in layout.Panes)
            {
                // Panes whose size value is zero are left out. For example, a pane of size 0*
                // produces no Pane element, so on reload layout.Panes keeps whatever it already
                // holds for that location.
                if (pane.Value.Size.Value != 0)
                {
                    XmlElement paneElement = xmlDoc.CreateElement(XmlPane);

                    attribute = xmlDoc.CreateAttribute(XmlPaneLocation);
                    attribute.Value = pane.Key.ToString();
                    paneElement.Attributes.Append(attribute);

                    attribute = xmlDoc.CreateAttribute(XmlPaneIsOpen);
                    attribute.Value = pane.Value.IsOpen.ToString();
                    paneElement.Attributes.Append(attribute);

                    attribute = xmlDoc.CreateAttribute(XmlPaneSize);
                    // GridLength.ToString writes a star size with its asterisk, e.g. 2*, which
                    // TryParseToGridLength reads back as a star length.
                    attribute.Value = pane.Value.Size.ToString();
                    paneElement.Attributes.Append(attribute);

                    if (pane.Value.ContentType != null)
                    {
                        attribute = xmlDoc.CreateAttribute(XmlPaneContentType);
                        // Stored as the full type name followed by the assembly's display name,
                        // the form Type.GetType resolves in LoadPanes when that assembly can be
                        // loaded.
                        attribute.Value = string.Format("{0},{1}", pane.Value.ContentType.FullName, pane.Value.ContentType.Assembly);
                        paneElement.Attributes.Append(attribute);
                    }

                    panesElement.AppendChild(paneElement);
                    shouldAddPanesNodeToXml = true;
                }
            }

            // The Panes element is added only when at least one pane passed the size check, so a
            // layout with no sized panes has no Panes child.
            if (shouldAddPanesNodeToXml)
                xmlLayout.AppendChild(panesElement);


            XmlElement columnsElement = xmlDoc.CreateElement(XmlColumns);

            foreach (ColumnDescriptor column in layout.Columns)
            {
                XmlElement columnElement = xmlDoc.CreateElement(XmlColumn);

                attribute = xmlDoc.CreateAttribute(XmlColumnName);
                attribute.Value = column.Name;
                columnElement.Attributes.Append(attribute);

                if (!string.IsNullOrEmpty(column.Title))
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnTitle);
                    attribute.Value = column.Title;
                    columnElement.Attributes.Append(attribute);
                }

                if (!string.IsNullOrEmpty(column.BindingPath))
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnBinding);
                    attribute.Value = column.BindingPath;
                    columnElement.Attributes.Append(attribute);
                }

                if (!column.CanSort)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnCanSort);
                    attribute.Value = column.CanSort.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                attribute = xmlDoc.CreateAttribute(XmlColumnCellTemplate);
                // The cell template attribute is written for every column, unlike the optional
                // string attributes around it.
                attribute.Value = column.Template;
                columnElement.Attributes.Append(attribute);

                if (!string.IsNullOrEmpty(column.HeaderTemplate))
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnHeaderTemplate);
                    attribute.Value = column.HeaderTemplate;
                    columnElement.Attributes.Append(attribute);
                }

                if (!column.CanHide)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnCanHide);
                    attribute.Value = column.CanHide.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.IsField)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnIsField);
                    attribute.Value = column.IsField.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.IsFilterable)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnIsFilterable);
                    attribute.Value = column.IsFilterable.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (!column.IsEnabled)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnIsEnabled);
                    attribute.Value = column.IsEnabled.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.Width != null)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnSize);
                    // Sizes are written with the current culture's number format, and GetLayout
                    // reads them back with double.TryParse in the current culture.
                    attribute.Value = column.Width.Value.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.MinWidth != null)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnMinSize);
                    attribute.Value = column.MinWidth.Value.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.MaxWidth != null)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnMaxSize);
                    attribute.Value = column.MaxWidth.Value.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (!column.IsVisible)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnIsVisibile);
                    attribute.Value = column.IsVisible.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                if (column.IsSystem)
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnIsSystem);
                    attribute.Value = column.IsSystem.ToString();
                    columnElement.Attributes.Append(attribute);
                }

                // Whitespace-only rules are skipped here, a stricter test than the IsNullOrEmpty
                // checks used for the other strings.
                if (!string.IsNullOrWhiteSpace(column.ColumnRule))
                {
                    attribute = xmlDoc.CreateAttribute(XmlColumnRule);
                    attribute.Value = column.ColumnRule;
                    columnElement.Attributes.Append(attribute);
                }

                columnsElement.AppendChild(columnElement);
            }

            xmlLayout.AppendChild(columnsElement);

            return xmlLayout;
        }

        /// <summary>
        /// Overwrites UserFileLocation with a byte-for-byte copy of the embedded ModelLayouts.xml.
        /// A missing resource throws from GetDefaultLayoutStream before File.Create runs, so no
        /// user file is created in that case.
        /// </summary>
        private static void CreateUserLayoutFromDefault()
        {
            using (Stream defaultLayoutStream = GetDefaultLayoutStream())
            {
                using (FileStream userLayoutStream = File.Create(UserFileLocation))
                {
                    defaultLayoutStream.Seek(0, SeekOrigin.Begin);
                    defaultLayoutStream.CopyTo(userLayoutStream);
                    defaultLayoutStream.Close();
                }
            }
        }

        /// <summary>
        /// Creates or overwrites the user file from the default source for the current mode and
        /// reports success. A missing reader-mode resource, or an exception while writing the file,
        /// is logged and returns false.
        /// </summary>
        private static bool CreateUserModelLayoutFile()
        {
            if (WorkspaceManager.IsUFEDReader)
            {
                // In reader mode the defaults are an application resource cast to a string and
                // written out as the file's text unchanged.
                object originalModelsLayout = ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("ModelLayouts");
                if (originalModelsLayout == null)
                {
                    ServiceLog.Error("The default model layout file is missing");
                    return false;
                }

                try
                {
                    
                    File.WriteAllText(UserFileLocation, (String)originalModelsLayout);
                }
                catch (Exception ex)
                {
                    ServiceLog.Error("Failed to create User model layout file, {0}", ex.ToString());
                    return false;
                }
            }
            else
            {
                try
                {
                    CreateUserLayoutFromDefault();
                }
                catch (Exception ex)
                {
                    ServiceLog.Error("Failed to create User model layout file, {0}", ex.ToString());
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Reads the Pane children of the node's Panes element into layout.Panes, keyed by
        /// Location, and moves the navigator into Panes, so callers pass a clone. Entries are
        /// collected in a separate dictionary and copied only after all are read. A duplicate
        /// Location therefore makes Add throw before any pane is assigned.
        /// </summary>
        private static void LoadPanes(XPathNavigator navigator, TableLayout layout)
        {
            Dictionary<PaneTypes, PaneLayout> panesToAssign = new Dictionary<PaneTypes, PaneLayout>();

            if (navigator.MoveToChild(XmlPanes, string.Empty))
            {
                XPathNodeIterator panesIterator = navigator.SelectChildren(XmlPane, string.Empty);
                if (panesIterator.Count > 0)
                {
                    while (panesIterator.MoveNext() && panesIterator.Current != null)
                    {
                        PaneTypes paneLocation;

                        // A Location that is not a PaneTypes value drops the whole pane, since
                        // there is no key to store it under.
                        if (!Enum.TryParse(panesIterator.Current.GetAttribute(XmlPaneLocation, string.Empty), out paneLocation))
                        {
                            ServiceLog.Error("Failed to read Location to panes in ModelXmlLayout to '{0}'", layout.LayoutName);
                            continue;
                        }

                        bool isOpen;
                        // An unreadable IsOpen or Size keeps the pane but falls back to closed and
                        // to one star respectively.
                        if (!bool.TryParse(panesIterator.Current.GetAttribute(XmlPaneIsOpen, string.Empty), out isOpen))
                        {
                            ServiceLog.Error("Failed to read IsOpen to panes in ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, paneLocation.ToString());
                            isOpen = false;
                        }

                        GridLength size;
                        if (!TryParseToGridLength(panesIterator.Current.GetAttribute(XmlPaneSize, string.Empty), out size))
                        {
                            ServiceLog.Error("Failed to read Size to panes in ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, paneLocation.ToString());
                            size = new GridLength(1, GridUnitType.Star);
                        }

                        Type contentType = null;
                        // Trimmed so that a whitespace-only value counts as no content type.
                        string contentTypeAttribValue = panesIterator.Current.GetAttribute(XmlPaneContentType, string.Empty).Trim();
                        if (!string.IsNullOrEmpty(contentTypeAttribValue))
                        {
                            // A type name that cannot be resolved leaves ContentType null and
                            // forces the pane closed.
                            contentType = Type.GetType(contentTypeAttribValue);
                            if (contentType == null)
                            {
                                ServiceLog.Error("Failed to create ContentType from ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, paneLocation.ToString());
                                isOpen = false;
                            }
                        }

                        panesToAssign.Add(paneLocation, new PaneLayout(isOpen, size) { ContentType = contentType });
                    }
                }
            }

            foreach (KeyValuePair<PaneTypes, PaneLayout> pane in panesToAssign)
            {
                // Assignment by key overwrites an existing entry for that location and leaves
                // locations absent from the XML unchanged.
                layout.Panes[pane.Key] = pane.Value;
            }
        }

        /// <summary>
        /// Parses a GridLength: any asterisk makes it a star size with the asterisks removed;
        /// otherwise it is pixels. A bare * leaves no number, skips parsing and gives 1*. 2.5*
        /// gives 2.5 star. 120 gives 120 pixels. 1,200 gives 1200 pixels, since thousands
        /// separators are allowed in the invariant culture. Auto fails to parse, so the length
        /// becomes 1* and the method returns false.
        /// </summary>
        private static bool TryParseToGridLength(string size, out GridLength length)
        {
            GridUnitType unitType = (size.Contains("*")) ? GridUnitType.Star : GridUnitType.Pixel;
            string length2 = (unitType == GridUnitType.Star) ? size.Replace("*", "") : size;
            double valueDouble = 1;

            // Parsing is attempted for pixel text, and for star text with a number left after
            // removing the asterisks. Only a failed attempt returns false.
            if ((unitType == GridUnitType.Star && !string.IsNullOrWhiteSpace(length2) || unitType == GridUnitType.Pixel) && !double.TryParse(length2, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out valueDouble))
            {
                length = new GridLength(1, GridUnitType.Star);
                return false;
            }
            length = new GridLength(valueDouble, unitType);
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Resource names are the assembly name, a dot, and the file name; for example, an assembly
        /// named WPFComponents gives WPFComponents.ModelLayouts.xml. A missing resource throws
        /// instead of returning null.
        /// </summary>
        private static Stream GetDefaultLayoutStream()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string resourcesQualifiedFilename = string.Format("{0}.{1}", asm.GetName().Name, DefaultModelLayoutResourceFileName);
            Stream stream = asm.GetManifestResourceStream(resourcesQualifiedFilename);
            if (stream == null)
            {
                throw new Exception(string.Format("Missing resource '{0}'", DefaultModelLayoutResourceFileName));
            }
            return stream;
        }
        /// <summary>
        /// Loads one source, the defaults when isDefault is true or the user file otherwise, and
        /// builds a TableLayout for the Layout element whose ModelName matches. The version comes
        /// from the Ver attribute of the Layouts element: 1.2 parses to Version 1.2, and unparsable
        /// text leaves it null. Returns null when the reader-mode defaults are missing or no Layout
        /// matches. Load errors propagate to the caller.
        /// </summary>
        private static TableLayout GetLayout(string modelName, bool isDefault)
        {
            TableLayout layout = null;
            XmlDocument xmlModelsLayout = new XmlDocument();
            xmlModelsLayout.XmlResolver = null;

            if (WorkspaceManager.IsUFEDReader)
            {
                object originalModelsLayout = ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("ModelLayouts");
                if (originalModelsLayout == null)
                {
                    ServiceLog.Error("The default model layout file is missing");
                    return null;
                }
                if (isDefault)
                {
                    xmlModelsLayout.Load(new StringReader((String) originalModelsLayout));
                }
                else
                {
                    // The user file is read the same way in both modes; only the source of the
                    // defaults differs.
                    xmlModelsLayout.Load(UserFileLocation);
                }
            }
            else if(isDefault)
            {
                using (Stream defaultLayout = GetDefaultLayoutStream())
                {
                    xmlModelsLayout.Load(defaultLayout);
                }
            }
            else
            {
                xmlModelsLayout.Load(UserFileLocation);
            }

            XPathNavigator navigator = xmlModelsLayout.CreateNavigator();
            XPathNavigator userLayoutNode = navigator.SelectSingleNode("//Layouts");
            Version ver;
            Version.TryParse(userLayoutNode.GetAttribute(XmlLayoutVersion, string.Empty), out ver);

            // Only the first Layout element with this ModelName anywhere in the document is used.
            userLayoutNode = navigator.SelectSingleNode(string.Format("//Layout[@ModelName='{0}']", modelName));
            if (userLayoutNode != null)
            {
                layout = new TableLayout(modelName, ver);

                // LoadPanes moves the navigator it receives, so passing a clone keeps
                // userLayoutNode on the Layout element for the Columns lookup below.
                LoadPanes(userLayoutNode.Clone(), layout);

                if (userLayoutNode.MoveToChild(XmlColumns, string.Empty))
                {
                    XPathNodeIterator columnsIterator = userLayoutNode.SelectChildren(XmlColumn, string.Empty);
                    if (columnsIterator.Count > 0)
                    {
                        while (columnsIterator.MoveNext() && columnsIterator.Current != null)
                        {
                            string name = columnsIterator.Current.GetAttribute(XmlColumnName, string.Empty);
                            string title = columnsIterator.Current.GetAttribute(XmlColumnTitle, string.Empty);
                            string headerTemplate = columnsIterator.Current.GetAttribute(XmlColumnHeaderTemplate, string.Empty);
                            string bindingPath = columnsIterator.Current.GetAttribute(XmlColumnBinding, string.Empty);
                            string cellTemplate = columnsIterator.Current.GetAttribute(XmlColumnCellTemplate, string.Empty);
                            string columnRule = columnsIterator.Current.GetAttribute(XmlColumnRule, string.Empty);
                            bool isVisible, isSystem, isEnabled, canHide, canSort, isField, isFilterable;

                            double minLength, maxLength;
                            double width = 0;

                            // The attributes below override the constructed column's properties
                            // only when they are present and parse.
                            ColumnDescriptor col = new ColumnDescriptor(name, bindingPath, cellTemplate, false)
                                {
                                    HeaderTemplate = headerTemplate,
                                    Title = title,
                                    ColumnRule = columnRule
                                };


                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnIsField, string.Empty), out isField))
                            {
                                col.IsField = isField;
                            }

                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnIsFilterable, string.Empty), out isFilterable))
                            {
                                col.IsFilterable = isFilterable;
                            }

                            // IsEnabled becomes true when the attribute is absent or unreadable,
                            // matching GetXmlLayout, which writes it only when false.
                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnIsEnabled, string.Empty), out isEnabled))
                            {
                                col.IsEnabled = isEnabled;
                            }
                            else
                            {
                                col.IsEnabled = true;
                            }

                            // Missing or non-numeric sizes leave MinWidth, MaxWidth and Width at
                            // the values the constructor gave them.
                            if (double.TryParse(columnsIterator.Current.GetAttribute(XmlColumnMinSize, string.Empty), out minLength))
                            {
                                col.MinWidth = minLength;
                            }

                            if (double.TryParse(columnsIterator.Current.GetAttribute(XmlColumnMaxSize, string.Empty), out maxLength))
                            {
                                col.MaxWidth = maxLength;
                            }

                            if (double.TryParse(columnsIterator.Current.GetAttribute(XmlColumnSize, string.Empty), out width))
                            {
                                col.Width = width;
                            }

                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnCanHide, string.Empty), out canHide))
                            {
                                col.CanHide = canHide;
                            }

                            // CanSort is true unless the attribute parses, matching GetXmlLayout,
                            // which writes it only when false.
                            col.CanSort = true;
                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnCanSort, string.Empty), out canSort))
                            {
                                col.CanSort = canSort;
                            }

                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnIsSystem, string.Empty), out isSystem))
                            {
                                col.IsSystem = isSystem;
                            }


                            // A disabled column is never visible. IsVisible True with IsEnabled
                            // False yields false, and a missing IsVisible takes the IsEnabled
                            // value.
                            if (bool.TryParse(columnsIterator.Current.GetAttribute(XmlColumnIsVisibile, string.Empty), out isVisible))
                            {
                                col.IsVisible = isVisible && col.IsEnabled;
                            }
                            else
                            {
                                col.IsVisible = col.IsEnabled;
                            }
                            layout.Columns.Add(col);
                        }

                        // ResetChanges runs only on this path, after every column is added. A
                        // layout with no Columns element, or with no Column children, is returned
                        // at the end without it.
                        layout.ResetChanges();
                        return layout;
                    }
                }

            }
            return layout;

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns null if the user file cannot be created or the defaults lack this model. Returns
        /// the default layout when the user file lacks the model, and otherwise the user layout.
        /// Example: user Ver 1.0 against default Ver 1.1 rewrites the whole user file from the
        /// defaults and returns the default layout. Equal versions keep the user layout and Merge
        /// the default into it. With isDefault true, both reads use the default source.
        /// </summary>
        public static TableLayout GetModelLayout(string modelName, bool isDefault)
        {

            lock (ThreadSafeLock)
            {
                // The user file must exist first, because GetLayout with isDefault false loads it
                // without checking.
                if ( !IsUserFileExists && !CreateUserModelLayoutFile())
                    return null;

                var userLayout = GetLayout(modelName, isDefault);
                var defaultLayout = GetLayout(modelName, true);

                if (defaultLayout == null)
                    return null;

                if (userLayout == null)
                    return defaultLayout;

                //create a new one
                if (userLayout.Ver==null || userLayout.Ver < defaultLayout.Ver)
                {
                    // This rewrites the whole user file from the defaults, replacing saved layouts
                    // of every model, not just this one.
                    CreateUserModelLayoutFile();
                    userLayout = defaultLayout;
                }
                else
                    userLayout.Merge(defaultLayout);
                // Default is set on both paths, so on the replace path the returned layout's
                // Default is the layout itself.
                userLayout.Default = defaultLayout;
                return userLayout;
            }
        }
        #endregion

        /// <summary>
        /// Writes one model's layout into the user file, replacing the Layout element with the same
        /// ModelName or appending a new one, then saves the whole file. A missing user file is
        /// first recreated from the defaults; if that fails, nothing is written.
        /// </summary>
        public static void SetModelLayout(TableLayout layout)
        {
            lock (ThreadSafeLock)
            {
                if (!IsUserFileExists)
                {
                    ServiceLog.Info("User Models layout xml file is missing, Copy the default");
                    if (!CreateUserModelLayoutFile())
                        return;
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(UserFileLocation);
                
                // A document without a root gets a Layouts element appended.
                if (doc.DocumentElement == null)
                {
                    doc.AppendChild(doc.CreateElement(XmlLayouts));
                }

                // The new element is created from this same document, which lets it be inserted
                // into it.
                XmlNode node = doc.SelectSingleNode(string.Format("//{0}[@ModelName='{1}']", XmlLayout, layout.LayoutName));
                XmlElement newLayout = GetXmlLayout(doc, layout);

                if (node != null)
                {
                    doc.DocumentElement.ReplaceChild(newLayout, node); 
                }
                else
                {   
                    doc.DocumentElement.AppendChild(newLayout);
                }
                // Saving back to the same path while still holding the lock means a GetModelLayout
                // in this process sees either the old file or the new one.
                doc.Save(UserFileLocation);


            }
            
        }
    }
}
