/*
 * Shows decoded values of the hex selection in a Windows Forms property grid, hosted in WPF
 * through a WindowsFormsHost that holds a non-top-level Form containing the grid and a tool strip.
 * Initialize wires the controller to plugin changes, gives the tool strip its controller and lets
 * the controller fill the grid. Filling the grid means one AddValueDisplayer call per displayer,
 * which turns its tagged properties into rows grouped under categories. After pushing new bytes
 * into the displayers, the controller calls UpdateValues. It calls Clear before rebuilding when
 * plugins change, and Close removes the plugin subscription made in Initialize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Zalvetor.LegacyPlugins.Values;
using Common.Resources;
using Logic.Services.UserPlugins;
using VisualHint.SmartPropertyGrid;
using WPFComponents.Core;
using Services.Trace;
using Services.Logger;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace WPFComponents.DataDisplay.Hex.Values
{
    internal class ValuesViewContent : AbstractViewContent<ValuesViewController>
    {
        /// <summary>
        /// Set as the view's Content; it owns the form that holds the grid and the tool strip, and
        /// is released in Dispose.
        /// </summary>
        private readonly WindowsFormsHost _windowsFormsHost;
        private readonly PropertyGrid _propertyGrid;
        private readonly ValuesViewToolStrip _toolStrip;
        /// <summary>
        /// True until UpdateValues first runs; it limits the label column width setting to that
        /// first call.
        /// </summary>
        private bool _firstColumnWidthUpdate = true;

        public ValuesViewContent()
        {
            Title = ResourceService.GetString("ClientDataDisplayHexDataDisplayValuesTitle");
            // The grid fills the form and its own toolbar is hidden; the expand and collapse
            // buttons come from _toolStrip instead.
            _propertyGrid = new PropertyGrid
                                {
                                    Dock = DockStyle.Fill,
                                    LazyLoading = true,
                                    ToolbarVisibility = false,
                                    BorderStyle = BorderStyle.None,
                                    ReadOnlyForeColor = SystemColors.WindowText,
                                    ReadOnlyVisual = PropertyGrid.ReadOnlyVisuals.Colored,
                                    GridColor = Color.FromArgb(235, 240, 255)
                                };      

            _toolStrip = new ValuesViewToolStrip();
            _windowsFormsHost = new WindowsFormsHost();
            // A Form can only be placed inside another host as a child control when TopLevel is
            // false.
            Form form = new Form { TopLevel = false };
            form.FormBorderStyle = FormBorderStyle.FixedSingle;
            form.Controls.Add(_propertyGrid);
            form.Controls.Add(_toolStrip);
            _windowsFormsHost.Child = form;
            Content = _windowsFormsHost;
        }

        public override void Initialize()
        {
            // The same handler is removed in Close, so each Initialize is balanced by a Close.
            UserPluginsService.PluginsModified += Controller.OnPluginsModify;
            _toolStrip.Init(Controller);
            // SetupValues calls back into AddValueDisplayer, so the grid built in the constructor
            // must already exist.
            Controller.SetupValues();
            base.Initialize();
        }

        public override bool Close(bool force)
        {
            UserPluginsService.PluginsModified -= Controller.OnPluginsModify;
            return base.Close(force);
        }

        /// <summary>
        /// Adds one grid row for each ValuePropertyAttribute on the displayer's public properties,
        /// linked to the displayer instance and the property name. A non-null Path is a resource
        /// key whose text names nested categories separated by / or \. Existing categories are
        /// reused and missing ones created. Example: with text "Numbers/Signed", a root "Numbers"
        /// and nothing named "Signed" under it, Numbers is reused, Signed is appended beneath it
        /// and the row goes into Signed.
        /// </summary>
        public void AddValueDisplayer(IValueDisplayer valueDisplayer)
        {
            var props = valueDisplayer.GetType().GetProperties();
            foreach(var prop in props)
            {
                // A property carrying several ValuePropertyAttribute instances gets one row per
                // attribute.
                foreach(var attribute in prop.GetCustomAttributes(true))
                {
                    var valueAtt = attribute as ValuePropertyAttribute;
                    if(valueAtt != null)
                    {
                        // The category search for each attribute restarts from
                        // FirstDisplayedProperty and goes one level deeper per path segment.
                        var prpCollection = _propertyGrid.FirstDisplayedProperty;
                        if (valueAtt.Path != null)
                        {
                            var path = ResourceService.GetString(valueAtt.Path);
                            
                            // Empty segments are dropped, so "A//B" and "/A/B/" both give the two
                            // levels A and B.
                            var catNames = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < catNames.Length; i++)
                            {
                                bool categoryFound = false;
                                // Scans the items of the current level until RightBound, which
                                // marks the end of that level.
                                while (prpCollection != prpCollection.RightBound)
                                {
                                    var currentProperty = prpCollection.Property;
                                    // Only RootCategory items match, compared by their displayed
                                    // text; a plain property with the same text is passed over.
                                    if (currentProperty is RootCategory && currentProperty.DisplayName == catNames[i])
                                    {                                        
                                        // For the last segment the enumerator stays on the
                                        // category itself, which then becomes the parent of the
                                        // new row.
                                        if(i < catNames.Length - 1)
                                        {
                                            prpCollection = prpCollection.Children;
                                        }

                                        categoryFound = true;
                                        break;
                                    }
                                    // Not a match: move on from this item to keep looking along
                                    // the level.
                                    var currentDepth = prpCollection.Depth;
                                    prpCollection = prpCollection.MoveNext();

                                    while (prpCollection.Depth > currentDepth)
                                    {
                                        prpCollection.MoveNext();
                                    }
                                }
                                // The level ran out without a match, so the category is created
                                // under the enumerator's Parent when below the top level,
                                // otherwise as a root category; the segment index i is passed
                                // along with the name.
                                if (!categoryFound)
                                {
                                    if (prpCollection.Depth > 0)
                                    {
                                        prpCollection = prpCollection.Parent;
                                        prpCollection = _propertyGrid.AppendSubCategory(
                                            prpCollection, i, catNames[i]);
                                    }
                                    else
                                    {
                                        prpCollection = _propertyGrid.AppendRootCategory(
                                            i, catNames[i]);
                                    }
                                    // As in the found case, descend into the new category unless
                                    // this was the last segment.
                                    if (i < catNames.Length - 1)
                                    {
                                        prpCollection = prpCollection.Children;
                                    }
                                }
                            }
                            // The row label is the localized Name, and the row is appended to the
                            // category reached by the last segment.
                            _propertyGrid.AppendProperty(prpCollection, 0, ResourceService.GetString(valueAtt.Name),
                                        valueDisplayer, prop.Name, null);
                        }
                        else
                        {
                            // Without a Path a new root category named after the value is appended
                            // every time, even if one with that name exists, and the row goes
                            // inside it.
                            prpCollection = _propertyGrid.AppendRootCategory(0, ResourceService.GetString(valueAtt.Name));
                            _propertyGrid.AppendProperty(prpCollection, 0, ResourceService.GetString(valueAtt.Name),
                                                        valueDisplayer, prop.Name, null);
                        }
                    }
                }
            }
        }

        public void UpdateValues()
        {
            // The label column takes 0.3 of the width, set only on the first update so later
            // refreshes do not reset it.
            if (_firstColumnWidthUpdate)
            {
                _propertyGrid.LabelColumnWidthRatio = 0.3;
                _firstColumnWidthUpdate = false;
            }
            // Redraws the rows so they show the values the displayers now hold.
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Called through the controller; true expands and false collapses every property in the
        /// grid.
        /// </summary>
        public void ExpandAll()
        {
            _propertyGrid.ExpandAllProperties(true);
        }

        public void CollapseAll()
        {
            _propertyGrid.ExpandAllProperties(false);
        }

        public void Clear()
        {
            // Empties the grid; needed before rebuilding, since AddValueDisplayer only appends and
            // the no-Path case always adds a new category.
            _propertyGrid.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            // The host is disposed and then passed to DisposeHelper, only when disposing is true.
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                Utils.DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
            }
            base.Dispose(disposing);
        }
    }
}
