// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// Docks the split panes of <see cref="Panes"/> along its edges, each at its
    /// <see cref="InitialLocationProperty"/>, and fills the rest with its content (usually a
    /// <see cref="DocumentContentHost"/>). Panes are not dragged or floated: floating locations
    /// dock left. A layout saved by <see cref="SaveLayout"/> records which named panes are shown.
    /// </summary>
    public class XamDockManager : ContentControl
    {
        private const string RootPartName = "PART_Root";
        private const string LayoutRoot = "xamDockManager";
        private const string PaneElement = "contentPane";

        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(InitialPaneLocation), typeof(XamDockManager),
            new FrameworkPropertyMetadata(InitialPaneLocation.DockedLeft, OnInitialLocationChanged));

        private readonly ObservableCollection<SplitPane> _panes = new ObservableCollection<SplitPane>();
        private DockPanel _root;

        public XamDockManager()
        {
            var root = new FrameworkElementFactory(typeof(DockPanel), RootPartName);
            root.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(XamDockManager)) { VisualTree = root };

            _panes.CollectionChanged += OnPanesChanged;
        }

        public ObservableCollection<SplitPane> Panes
        {
            get { return _panes; }
        }

        /// <summary>
        /// The name of the look the panes should take; this stand-in draws every theme alike.
        /// </summary>
        public string Theme { get; set; }

        public static InitialPaneLocation GetInitialLocation(DependencyObject d)
        {
            return (InitialPaneLocation)d.GetValue(InitialLocationProperty);
        }

        public static void SetInitialLocation(DependencyObject d, InitialPaneLocation value)
        {
            d.SetValue(InitialLocationProperty, value);
        }

        public override void OnApplyTemplate()
        {
            if (_root != null)
            {
                foreach (var pane in _panes)
                    _root.Children.Remove(pane);
            }

            base.OnApplyTemplate();

            _root = GetTemplateChild(RootPartName) as DockPanel;
            if (_root != null)
            {
                foreach (var pane in _panes)
                    Attach(pane);
            }
        }

        public void SaveLayout(Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement(LayoutRoot);
                writer.WriteAttributeString("version", "1");
                foreach (var pane in GetContentPanes())
                {
                    if (!pane.SaveInLayout || string.IsNullOrEmpty(pane.Name))
                        continue;
                    writer.WriteStartElement(PaneElement);
                    writer.WriteAttributeString("name", pane.Name);
                    writer.WriteAttributeString("visibility", pane.Visibility.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Applies a layout written by <see cref="SaveLayout"/>; panes it does not name keep their
        /// state. Throws when the stream holds no such layout.
        /// </summary>
        public void LoadLayout(Stream stream)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(stream);

            var root = document.DocumentElement;
            if (root == null || root.Name != LayoutRoot)
                throw new InvalidOperationException("The stream holds no dock manager layout.");

            var panes = new Dictionary<string, ContentPane>();
            foreach (var pane in GetContentPanes())
            {
                if (!string.IsNullOrEmpty(pane.Name))
                    panes[pane.Name] = pane;
            }

            foreach (XmlElement element in root.GetElementsByTagName(PaneElement))
            {
                ContentPane pane;
                if (panes.TryGetValue(element.GetAttribute("name"), out pane) && pane.SaveInLayout)
                    pane.Visibility = (Visibility)Enum.Parse(typeof(Visibility), element.GetAttribute("visibility"));
            }
        }

        private IEnumerable<ContentPane> GetContentPanes()
        {
            var found = new List<ContentPane>();
            foreach (var pane in _panes)
                Collect(pane, found);
            Collect(Content, found);
            return found;
        }

        private static void Collect(object item, List<ContentPane> found)
        {
            var contentPane = item as ContentPane;
            if (contentPane != null)
            {
                found.Add(contentPane);
                return;
            }

            var itemsControl = item as ItemsControl;
            if (itemsControl != null)
            {
                foreach (var child in itemsControl.Items)
                    Collect(child, found);
                return;
            }

            var contentControl = item as ContentControl;
            if (contentControl != null)
                Collect(contentControl.Content, found);
        }

        private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_root == null)
                return;

            if (e.OldItems != null)
            {
                foreach (SplitPane pane in e.OldItems)
                    _root.Children.Remove(pane);
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The last child is the content presenter, which fills the rest.
                while (_root.Children.Count > 1)
                    _root.Children.RemoveAt(0);
            }
            if (e.NewItems != null)
            {
                foreach (SplitPane pane in e.NewItems)
                    Attach(pane);
            }
        }

        /// <summary>
        /// Panes go before the content presenter, which the dock panel stretches over what is left.
        /// </summary>
        private void Attach(SplitPane pane)
        {
            DockPanel.SetDock(pane, ToDock(GetInitialLocation(pane)));
            _root.Children.Insert(_root.Children.Count - 1, pane);
        }

        private static void OnInitialLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element != null)
                DockPanel.SetDock(element, ToDock((InitialPaneLocation)e.NewValue));
        }

        private static Dock ToDock(InitialPaneLocation location)
        {
            switch (location)
            {
                case InitialPaneLocation.DockedTop:
                    return Dock.Top;
                case InitialPaneLocation.DockedRight:
                    return Dock.Right;
                case InitialPaneLocation.DockedBottom:
                    return Dock.Bottom;
                default:
                    return Dock.Left;
            }
        }
    }
}
