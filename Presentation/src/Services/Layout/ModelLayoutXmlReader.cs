/*
 * Loads and saves per-model table layouts, meaning grid columns and side panes, in an XML file
 * under the user configuration folder, with a separate default layout document as the fallback.
 * The default comes from the application resource "ModelLayouts" when IsUfedReader is set;
 * otherwise it comes from an XML resource embedded in this assembly. GetModelLayout makes sure the
 * user file exists and reads the requested Layout element from both the user file and the default.
 * It resets the user file to the default when the user file's root Ver is missing or older.
 * SetModelLayout serializes one TableLayout with GetXmlLayout and replaces or appends its Layout
 * element, matched by ModelName. Both public entry points share UserFileLocation and may create
 * that file first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.XPath;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Logger;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace Presentation.Services.Layout
{
    internal static class ModelLayoutXmlReader
    {
        /// <summary>
        /// Used both as the user file name and as the suffix of the embedded resource name built in
        /// GetDefaultLayoutStream.
        /// </summary>
        private const string DefaultModelLayoutResourceFileName = "ModelLayouts.xml";
        /// <summary>
        /// Attribute and element names of the layout XML; reading and writing share these strings,
        /// so renaming one stops files already saved under the old name from loading that value.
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
        private const string XmlPanes = "Panes";
        private const string XmlPane = "Pane";
        private const string XmlPaneContentType = "ContentType";
        private const string XmlPaneSize = "Size";
        private const string XmlPaneIsOpen = "IsOpen";
        private const string XmlPaneLocation = "Location";
        /// <summary>
        /// Read only from the root Layouts element, so one version covers the whole file rather
        /// than each Layout.
        /// </summary>
        private const string XmlLayoutVersion = "Ver";
        private const string XmlLayout = "Layout";
        private const string XmlLayouts = "Layouts";
        private const string XmlModelName = "ModelName";
        private const string XmlColumns = "Columns";
        private const string XmlColumn = "Column";
        /// <summary>
        /// Fixed at type initialization from ApplicationService.UserConfigurationPath; every read,
        /// write and file creation goes to this path.
        /// </summary>
        private static string UserFileLocation = Path.Combine(ApplicationService.UserConfigurationPath, DefaultModelLayoutResourceFileName);
        private static readonly bool IsUfedReader;

        /// <summary>
        /// Reads the mode flag once, before any member is used, so later reads of the file always
        /// follow the mode seen at that moment.
        /// </summary>
        static ModelLayoutXmlReader()
        {
            IsUfedReader = ServiceManager.Get<ApplicationService>().IsUFEDReader;
        }

        private static bool IsUserFileExists
        {
            get
            {
                return File.Exists(UserFileLocation);
            }
        }

        /// <summary>
        /// Builds a Layout element owned by xmlDoc so SetModelLayout can insert it into that same
        /// document. Boolean attributes are written only when they differ from a default: CanSort,
        /// CanHide and IsVisible only when false, and IsField, IsFilterable and IsSystem only when
        /// true. GetLayout restores true for a missing CanSort or IsVisible.
        /// </summary>
        private static XmlElement GetXmlLayout(XmlDocument xmlDoc, TableLayout layout)
        {
            XmlElement xmlLayout = xmlDoc.CreateElement(XmlLayout);
            XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(XmlModelName);
            xmlAttribute.Value = layout.LayoutName;
            xmlLayout.Attributes.Append(xmlAttribute);

            XmlElement xmlPanes = xmlDoc.CreateElement(XmlPanes);
            XmlElement xmlPane;
            bool panesAdded = false;
            foreach (var pair in layout.Panes)
            {
                // Panes whose size value is zero are left out of the file, so LoadPanes will not
                // overwrite that location on the next read.
                if (pair.Value.Size.Value == 0)
                {
                    continue;
                }

                xmlPane = xmlDoc.CreateElement(XmlPane);
                xmlAttribute = xmlDoc.CreateAttribute(XmlPaneLocation);
                xmlAttribute.Value = pair.Key.ToString();
                xmlPane.Attributes.Append(xmlAttribute);
                xmlAttribute = xmlDoc.CreateAttribute(XmlPaneIsOpen);
                xmlAttribute.Value = pair.Value.IsOpen.ToString();
                xmlPane.Attributes.Append(xmlAttribute);
                xmlAttribute = xmlDoc.CreateAttribute(XmlPaneSize);
                // GridLength.ToString yields text such as "*", "2*" or "200", the forms
                // TryParseToGridLength reads back.
                xmlAttribute.Value = pair.Value.Size.ToString();
                xmlPane.Attributes.Append(xmlAttribute);
                if (pair.Value.ContentType != null)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlPaneContentType);
                    // Stores the full type name plus the assembly's display name, an
                    // assembly-qualified form that Type.GetType in LoadPanes can resolve.
                    xmlAttribute.Value = string.Format("{0},{1}", pair.Value.ContentType.FullName, pair.Value.ContentType.Assembly);
                    xmlPane.Attributes.Append(xmlAttribute);
                }

                xmlPanes.AppendChild(xmlPane);
                panesAdded = true;
            }

            // The Panes element is attached only when at least one pane was written; LoadPanes
            // treats a missing Panes element as no panes.
            if (panesAdded)
            {
                xmlLayout.AppendChild(xmlPanes);
            }

            var xmlColumns = xmlDoc.CreateElement(XmlColumns);
            foreach (var column in layout.Columns)
            {
                var xmlColumn = xmlDoc.CreateElement(XmlColumn);
                xmlAttribute = xmlDoc.CreateAttribute(XmlColumnName);
                xmlAttribute.Value = column.Name;
                xmlColumn.Attributes.Append(xmlAttribute);

                if (!string.IsNullOrEmpty(column.Title))
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnTitle);
                    xmlAttribute.Value = column.Title;
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (!string.IsNullOrEmpty(column.BindingPath))
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnBinding);
                    xmlAttribute.Value = column.BindingPath;
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (!column.CanSort)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnCanSort);
                    xmlAttribute.Value = column.CanSort.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                // CellTemplate is written unconditionally, even when empty, unlike Title and the
                // other string attributes.
                xmlAttribute = xmlDoc.CreateAttribute(XmlColumnCellTemplate);
                xmlAttribute.Value = column.Template;
                xmlColumn.Attributes.Append(xmlAttribute);

                if (!string.IsNullOrEmpty(column.HeaderTemplate))
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnHeaderTemplate);
                    xmlAttribute.Value = column.HeaderTemplate;
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (!column.CanHide)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnCanHide);
                    xmlAttribute.Value = column.CanHide.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (column.IsField)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnIsField);
                    xmlAttribute.Value = column.IsField.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (column.IsFilterable)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnIsFilterable);
                    xmlAttribute.Value = column.IsFilterable.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                // Widths are formatted with the current culture, and GetLayout parses them back
                // with double.TryParse in the current culture as well.
                if (column.Width != null)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnSize);
                    xmlAttribute.Value = column.Width.Value.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (column.MinWidth != null)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnMinSize);
                    xmlAttribute.Value = column.MinWidth.Value.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (column.MaxWidth != null)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnMaxSize);
                    xmlAttribute.Value = column.MaxWidth.Value.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (!column.IsVisible)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnIsVisibile);
                    xmlAttribute.Value = column.IsVisible.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                if (column.IsSystem)
                {
                    xmlAttribute = xmlDoc.CreateAttribute(XmlColumnIsSystem);
                    xmlAttribute.Value = column.IsSystem.ToString();
                    xmlColumn.Attributes.Append(xmlAttribute);
                }

                xmlColumns.AppendChild(xmlColumn);
            }

            // Columns is always appended, even with no columns; GetLayout then returns the layout
            // without calling ResetChanges.
            xmlLayout.AppendChild(xmlColumns);
            return xmlLayout;
        }

        /// <summary>
        /// Overwrites the user file with the embedded default. It is called only through
        /// CreateUserModelLayoutFile, for first creation and for the version reset.
        /// </summary>
        private static void CreateUserLayoutFromDefault()
        {
            using (var defaultStream = GetDefaultLayoutStream())
            {
                using (var userStream = File.Create(UserFileLocation))
                {
                    // Rewinds before copying so the whole resource is written; File.Create
                    // truncates any existing user file.
                    defaultStream.Seek(0, SeekOrigin.Begin);
                    defaultStream.CopyTo(userStream);
                    defaultStream.Close();
                }
            }
        }

        /// <summary>
        /// Writes the default layout document to UserFileLocation, replacing any user file, and
        /// reports success as a bool; failures are logged instead of thrown. In IsUfedReader mode
        /// the default is the string resource "ModelLayouts", written as text; otherwise the
        /// embedded resource is copied byte for byte.
        /// </summary>
        private static bool CreateUserModelLayoutFile()
        {
            if (IsUfedReader)
            {
                var defaultContents = ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("ModelLayouts");
                if (defaultContents == null)
                {
                    ServiceLog.Error("The default model layout file is missing");
                    return false;
                }

                try
                {
                    // The resource object is cast to string; a failed cast throws and is caught
                    // and logged below like a write error.
                    File.WriteAllText(UserFileLocation, (string)defaultContents);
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
        /// Reads the Pane children of the Layout's Panes element into layout.Panes. It moves
        /// navigator onto Panes, which is why GetLayout passes a clone. Entries are collected first
        /// and then assigned by key, so locations absent from the XML keep their existing value in
        /// layout.Panes.
        /// </summary>
        private static void LoadPanes(XPathNavigator navigator, TableLayout layout)
        {
            var panes = new System.Collections.Generic.Dictionary<PaneTypes, PaneLayout>();
            if (navigator.MoveToChild(XmlPanes, string.Empty))
            {
                var panesIter = navigator.SelectChildren(XmlPane, string.Empty);
                if (panesIter.Count > 0)
                {
                    while (panesIter.MoveNext() && panesIter.Current != null)
                    {
                        // A missing or unknown Location drops the pane entirely, since there is no
                        // key to store it under.
                        if (!Enum.TryParse(panesIter.Current.GetAttribute(XmlPaneLocation, string.Empty), out PaneTypes location))
                        {
                            ServiceLog.Error("Failed to read Location to panes in ModelXmlLayout to '{0}'", layout.LayoutName);
                            continue;
                        }

                        var isOpen = false;
                        // A missing or invalid IsOpen falls back to closed, and a bad Size falls
                        // back to one star, so a damaged pane still loads.
                        if (!bool.TryParse(panesIter.Current.GetAttribute(XmlPaneIsOpen, string.Empty), out isOpen))
                        {
                            ServiceLog.Error("Failed to read IsOpen to panes in ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, location.ToString());
                            isOpen = false;
                        }

                        GridLength size;
                        if (!TryParseToGridLength(panesIter.Current.GetAttribute(XmlPaneSize, string.Empty), out size))
                        {
                            ServiceLog.Error("Failed to read Size to panes in ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, location.ToString());
                            size = new GridLength(1, GridUnitType.Star);
                        }

                        Type contentType = null;
                        var contentTypeName = panesIter.Current.GetAttribute(XmlPaneContentType, string.Empty).Trim();
                        if (!string.IsNullOrEmpty(contentTypeName))
                        {
                            contentType = Type.GetType(contentTypeName);
                            // An unresolvable type keeps the pane but forces it closed, with a
                            // null ContentType.
                            if (contentType == null)
                            {
                                ServiceLog.Error("Failed to create ContentType from ModelXmlLayout to '{0}', Pane: {1}", layout.LayoutName, location.ToString());
                                isOpen = false;
                            }
                        }

                        // Add throws if two Pane elements share a Location.
                        panes.Add(location, new PaneLayout(isOpen, size) { ContentType = contentType });
                    }
                }
            }

            foreach (var pane in panes)
            {
                layout.Panes[pane.Key] = pane.Value;
            }
        }

        /// <summary>
        /// Parses the Size text written by GetXmlLayout: any "*" makes it a star length, otherwise
        /// it is in pixels, and numbers use the invariant culture. "*" alone gives 1 star, "2.5*"
        /// gives 2.5 star and "200" gives 200 pixels. Text that is not a number, including "" and
        /// "Auto", returns false with length set to 1 star.
        /// </summary>
        private static bool TryParseToGridLength(string size, out GridLength length)
        {
            var unitType = size.Contains("*") ? GridUnitType.Star : GridUnitType.Pixel;
            var parsable = unitType == GridUnitType.Star ? size.Replace("*", "") : size;
            var value = 1.0;

            // && binds tighter than ||, so a star with no number keeps value 1.0, while pixel text
            // must always parse.
            if (unitType == GridUnitType.Star && !string.IsNullOrWhiteSpace(parsable) || unitType == GridUnitType.Pixel)
            {
                if (!double.TryParse(parsable, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    length = new GridLength(1, GridUnitType.Star);
                    return false;
                }
            }

            length = new GridLength(value, unitType);
            return true;
        }

        /// <summary>
        /// Looks up the manifest resource named after the executing assembly, so an assembly named
        /// Foo yields "Foo.ModelLayouts.xml". A missing resource throws, and callers own and
        /// dispose the returned stream.
        /// </summary>
        private static Stream GetDefaultLayoutStream()
        {
            var asm = Assembly.GetExecutingAssembly();
            var resourceStream = asm.GetManifestResourceStream(string.Format("{0}.{1}", asm.GetName().Name, DefaultModelLayoutResourceFileName));
            if (resourceStream == null)
            {
                throw new Exception(string.Format("Missing resource '{0}'", DefaultModelLayoutResourceFileName));
            }

            return resourceStream;
        }

        /// <summary>
        /// Reads one model's layout from the default document when isDefault is true, or from the
        /// user file otherwise. Returns null when the model has no Layout element. In IsUfedReader
        /// mode it also returns null when the default resource is missing, even if only the user
        /// file was requested. Errors from Load are not caught here.
        /// </summary>
        private static TableLayout GetLayout(string modelName, bool isDefault)
        {
            TableLayout layout = null;
            var xDoc = new XmlDocument();
            if (IsUfedReader)
            {
                var defaultContents = ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("ModelLayouts");
                if (defaultContents == null)
                {
                    ServiceLog.Error("The default model layout file is missing");
                    return null;
                }

                if (isDefault)
                {
                    xDoc.Load(new StringReader((string)defaultContents));
                }
                else
                {
                    xDoc.Load(UserFileLocation);
                }
            }
            else
            {
                if (isDefault)
                {
                    using (var resourceStream = GetDefaultLayoutStream())
                    {
                        xDoc.Load(resourceStream);
                    }
                }
                else
                {
                    xDoc.Load(UserFileLocation);
                }
            }

            var navigator = xDoc.CreateNavigator();
            var root = navigator.SelectSingleNode("//Layouts");
            // A missing or malformed Ver leaves version null, which GetModelLayout treats as
            // outdated.
            System.Version.TryParse(root.GetAttribute(XmlLayoutVersion, string.Empty), out var version);
            // The first Layout whose ModelName attribute equals modelName is used, at any depth in
            // the document.
            var node = navigator.SelectSingleNode(string.Format("//Layout[@ModelName='{0}']", modelName));
            if (node != null)
            {
                layout = new TableLayout(modelName, version);
                // Cloned because LoadPanes moves its navigator to the Panes child, while node must
                // stay on Layout to find Columns next.
                LoadPanes(node.Clone(), layout);
                if (node.MoveToChild(XmlColumns, string.Empty))
                {
                    var iter = node.SelectChildren(XmlColumn, string.Empty);
                    if (iter.Count > 0)
                    {
                        while (iter.MoveNext() && iter.Current != null)
                        {
                            var name = iter.Current.GetAttribute(XmlColumnName, string.Empty);
                            var title = iter.Current.GetAttribute(XmlColumnTitle, string.Empty);
                            var headerTemplate = iter.Current.GetAttribute(XmlColumnHeaderTemplate, string.Empty);
                            var binding = iter.Current.GetAttribute(XmlColumnBinding, string.Empty);
                            var cellTemplate = iter.Current.GetAttribute(XmlColumnCellTemplate, string.Empty);
                            // GetAttribute returns an empty string for a missing attribute, so
                            // each TryParse below then fails and leaves the descriptor's own
                            // value.
                            var descriptor = new ColumnDescriptor(name, binding, cellTemplate, false);
                            descriptor.HeaderTemplate = headerTemplate;
                            descriptor.Title = title;
                            bool boolValue;
                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnIsField, string.Empty), out boolValue))
                            {
                                descriptor.IsField = boolValue;
                            }

                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnIsFilterable, string.Empty), out boolValue))
                            {
                                descriptor.IsFilterable = boolValue;
                            }

                            double size;
                            if (double.TryParse(iter.Current.GetAttribute(XmlColumnMinSize, string.Empty), out size))
                            {
                                descriptor.MinWidth = size;
                            }

                            double maxSize;
                            if (double.TryParse(iter.Current.GetAttribute(XmlColumnMaxSize, string.Empty), out maxSize))
                            {
                                descriptor.MaxWidth = maxSize;
                            }

                            if (double.TryParse(iter.Current.GetAttribute(XmlColumnSize, string.Empty), out size))
                            {
                                descriptor.Width = size;
                            }

                            bool canHide;
                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnCanHide, string.Empty), out canHide))
                            {
                                descriptor.CanHide = canHide;
                            }

                            // CanSort and IsVisible default to true here, matching GetXmlLayout,
                            // which writes them only when false.
                            descriptor.CanSort = true;
                            bool canSort;
                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnCanSort, string.Empty), out canSort))
                            {
                                descriptor.CanSort = canSort;
                            }

                            bool isSystem;
                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnIsSystem, string.Empty), out isSystem))
                            {
                                descriptor.IsSystem = isSystem;
                            }

                            bool isVisible;
                            if (bool.TryParse(iter.Current.GetAttribute(XmlColumnIsVisibile, string.Empty), out isVisible))
                            {
                                descriptor.IsVisible = isVisible;
                            }
                            else
                            {
                                descriptor.IsVisible = true;
                            }

                            layout.Columns.Add(descriptor);
                        }

                        // Marks the freshly loaded state as unchanged; this runs only when at
                        // least one Column was read, otherwise the layout is returned without it.
                        layout.ResetChanges();
                        return layout;
                    }
                }
            }

            return layout;
        }

        /// <summary>
        /// Returns the user's layout for modelName merged with the default, or the default itself;
        /// with isDefault true the default document is read twice. Returns null when the user file
        /// cannot be created or the default has no Layout for this model.
        /// </summary>
        public static TableLayout GetModelLayout(string modelName, bool isDefault)
        {
            if (!IsUserFileExists)
            {
                if (!CreateUserModelLayoutFile())
                {
                    return null;
                }
            }

            var layout = GetLayout(modelName, isDefault);
            // The default is always read, both as the fallback and for the version check and the
            // merge.
            var defaultLayout = GetLayout(modelName, true);
            if (defaultLayout == null)
            {
                return null;
            }

            if (layout == null)
            {
                return defaultLayout;
            }

            // The explicit null check makes a user file without Ver always reset. For example, a
            // user Ver of 1.2 against a default of 1.3 rewrites the whole user file from the
            // default, dropping saved layouts of every model, and returns the default. If only the
            // default lacks Ver, the comparison is false and the layouts merge.
            if (layout.Ver == null || (layout.Ver < defaultLayout.Ver))
            {
                CreateUserModelLayoutFile();
                layout = defaultLayout;
            }
            else
            {
                // Otherwise the default's columns are handed to Merge on the user layout.
                layout.Merge(defaultLayout.Columns);
            }

            // Set only on these two paths; the early return of defaultLayout above leaves its
            // Default unset.
            layout.Default = defaultLayout;

            return layout;
        }

        /// <summary>
        /// Writes one layout into the user file, creating the file from the default first if
        /// needed, and saves the whole document on each call.
        /// </summary>
        public static void SetModelLayout(TableLayout layout)
        {
            if (!IsUserFileExists)
            {
                ServiceLog.Info("User Models layout xml file is missing, Copy the default");
                if (!CreateUserModelLayoutFile())
                {
                    return;
                }
            }

            var xDoc = new XmlDocument();
            xDoc.Load(UserFileLocation);

            // Gives an empty document a Layouts root so the new Layout has a parent.
            if (xDoc.DocumentElement == null)
            {
                xDoc.AppendChild(xDoc.CreateElement(XmlLayouts));
            }

            // ReplaceChild needs the matching Layout to be a direct child of the root element,
            // even though the XPath search finds it at any depth.
            var existsNode = xDoc.SelectSingleNode(string.Format("//{0}[@ModelName='{1}']", XmlLayout, layout.LayoutName));
            // newNode is created by xDoc itself, which both ReplaceChild and AppendChild require.
            var newNode = GetXmlLayout(xDoc, layout);
            if (existsNode != null)
            {
                xDoc.DocumentElement.ReplaceChild(newNode, existsNode);
            }
            else
            {
                xDoc.DocumentElement.AppendChild(newNode);
            }

            xDoc.Save(UserFileLocation);
        }
    }
}
