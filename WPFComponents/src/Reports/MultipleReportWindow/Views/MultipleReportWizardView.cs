using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Common.Resources;
using WPFComponents.Reports.MultipleReportWindow.ViewModels;

namespace WPFComponents.Reports.MultipleReportWindow.Views
{
    /// <summary>
    /// The report wizard (DataContext: MultipleReportWizardVM): the pages on the left, the
    /// current page in the middle, the navigation and Generate / Cancel at the bottom. Each page
    /// is drawn in code when it becomes current.
    /// </summary>
    public class MultipleReportWizardView : UserControl
    {
        private readonly ContentControl _pageHost;
        private MultipleReportWizardVM _viewModel;

        public MultipleReportWizardView()
        {
            var root = new DockPanel { LastChildFill = true, Margin = new Thickness(6) };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 6, 0, 0) };
            var updateSettings = new CheckBox { Content = ResourceService.GetString("MultipleReportUpdateSettings"), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 12, 0) };
            updateSettings.SetBinding(ToggleButton.IsCheckedProperty, new Binding("UpdateSettings"));
            buttons.Children.Add(updateSettings);
            buttons.Children.Add(CommandButton("< " + ResourceService.GetString("GlobalBack"), "BackCommand"));
            buttons.Children.Add(CommandButton(">", "NextCommand"));
            var generate = CommandButton(ResourceService.GetString("WPFComponentsReportsReportWindowGenerate"), "GenerateCommand");
            generate.IsDefault = true;
            buttons.Children.Add(generate);
            var cancel = CommandButton(ResourceService.GetString("WPFComponentsReportsReportWindowCancel"), "CancelCommand");
            cancel.IsCancel = true;
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            var pages = new ListBox { Width = 200, Margin = new Thickness(0, 0, 6, 0), DisplayMemberPath = "DisplayName" };
            pages.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Pages"));
            pages.SetBinding(Selector.SelectedItemProperty, new Binding("CurrentPage") { Mode = BindingMode.TwoWay });
            var itemStyle = new Style(typeof(ListBoxItem));
            itemStyle.Setters.Add(new Setter(VisibilityProperty, new Binding("IsVisible") { Converter = new BooleanToVisibilityConverter() }));
            itemStyle.Setters.Add(new Setter(IsEnabledProperty, new Binding("IsDisabled") { Converter = new Carving.InverseBooleanConverter() }));
            pages.ItemContainerStyle = itemStyle;
            DockPanel.SetDock(pages, Dock.Left);
            root.Children.Add(pages);

            _pageHost = new ContentControl();
            root.Children.Add(new ScrollViewer { Content = _pageHost, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });

            Content = root;
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The hosting window gets the wizard's title when it has none of its own.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null && string.IsNullOrEmpty(window.Title))
                window.Title = ResourceService.GetString("WPFComponentsReportsReportWindowTitle");
        }

        private static Button CommandButton(string text, string command)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(8, 2, 8, 2) };
            button.SetBinding(ButtonBase.CommandProperty, new Binding(command));
            return button;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel != null)
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _viewModel = DataContext as MultipleReportWizardVM;
            if (_viewModel != null)
                _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            ShowPage();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage")
                ShowPage();
        }

        private void ShowPage()
        {
            var page = _viewModel != null ? _viewModel.CurrentPage : null;
            FrameworkElement view = null;
            if (page is ReportGeneralPageVM)
                view = GeneralPageView((ReportGeneralPageVM)page);
            else if (page is ReportDatasetPageVM)
                view = DatasetPageView((ReportDatasetPageVM)page);
            else if (page is ReportOptionsPageVM)
                view = OptionsPageView((ReportOptionsPageVM)page);
            else if (page is SecurityPageVM)
                view = new SecurityPageView((SecurityPageVM)page);
            if (view != null)
                view.DataContext = page;
            _pageHost.Content = view;
        }

        private static FrameworkElement GeneralPageView(ReportGeneralPageVM page)
        {
            var panel = new StackPanel();
            panel.Children.Add(Header(page.DisplayName));
            panel.Children.Add(Caption(ResourceService.GetString("MultipleReportProject")));
            panel.Children.Add(CheckList("Projects", "Name", "Active", null));
            panel.Children.Add(Caption(ResourceService.GetString("MultipleReportFormat")));
            panel.Children.Add(CheckList("ReportTypes", "Name", "Active", null));

            panel.Children.Add(Caption(ResourceService.GetString("WPFComponentsReportsReportWindowFolderPath")));
            var folder = new DockPanel();
            var browse = new Button { Content = "...", Width = 30, Margin = new Thickness(4, 0, 0, 0) };
            browse.SetBinding(ButtonBase.CommandProperty, new Binding("BrowseCommand"));
            DockPanel.SetDock(browse, Dock.Right);
            folder.Children.Add(browse);
            folder.Children.Add(BoundTextBox("FolderPath"));
            panel.Children.Add(folder);

            panel.Children.Add(Caption(ResourceService.GetString("WPFComponentsReportsReportWindowReportSubDirectory")));
            panel.Children.Add(BoundTextBox("ReportName"));

            var message = new TextBlock { Foreground = Brushes.Firebrick, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };
            message.SetBinding(TextBlock.TextProperty, new Binding("ValidationMessage"));
            panel.Children.Add(message);
            return panel;
        }

        private static FrameworkElement DatasetPageView(ReportDatasetPageVM page)
        {
            var panel = new StackPanel();
            panel.Children.Add(Header(page.DisplayName));

            var selectAll = new CheckBox { IsThreeState = true, Content = ResourceService.GetString("ThumbnailViewSelectAllForReport"), Margin = new Thickness(0, 4, 0, 4) };
            selectAll.SetBinding(ToggleButton.IsCheckedProperty, new Binding("SelectAll") { Mode = BindingMode.TwoWay });
            panel.Children.Add(selectAll);

            var search = BoundTextBox("SearchFilter");
            search.ToolTip = ResourceService.GetString("GlobalSearch");
            panel.Children.Add(search);

            var extraction = new Expander { Header = ResourceService.GetString("WPFComponentsReportsReportWindowDataset") };
            extraction.SetBinding(Expander.IsExpandedProperty, new Binding("ExpandExtractionSection") { Mode = BindingMode.TwoWay });
            extraction.Content = CheckList("ExtractionGroups", null, "Active", "IsEnabled");
            panel.Children.Add(extraction);

            panel.Children.Add(Caption(ResourceService.GetString("GlobalAnalytics")));
            panel.Children.Add(CheckList("AnalyticsGroups", null, "Active", "IsEnabled"));

            panel.Children.Add(Caption(ResourceService.GetString("WPFComponentsReportsReportWindowExaminerDataset")));
            panel.Children.Add(CheckList("ExaminerGroups", null, "Active", "IsEnabled"));

            panel.Children.Add(Caption(ResourceService.GetString("WPFComponentsReportsReportWindowReportData")));
            panel.Children.Add(BoundCheckBox(ResourceService.GetString("ReportBaseComputeSHA2"), "CalculateSha256"));
            panel.Children.Add(BoundCheckBox(ResourceService.GetString("ReportBaseComputeMD5"), "CalculateMd5"));
            panel.Children.Add(BoundCheckBox(ResourceService.GetString("ReportTranslationPartHeader_D"), "IncludeTranslations"));
            var reader = BoundCheckBox(ResourceService.GetString("PackedXmlReportIncludeUfedReader"), "IncludeUfedReader");
            reader.SetBinding(VisibilityProperty, new Binding("ShowIncludeUfedReader") { Converter = new BooleanToVisibilityConverter() });
            panel.Children.Add(reader);
            return panel;
        }

        private static FrameworkElement OptionsPageView(ReportOptionsPageVM page)
        {
            var panel = new StackPanel();
            panel.Children.Add(Header(page.DisplayName));
            foreach (var option in page.Options)
            {
                if (option.IsBoolean)
                {
                    var check = BoundCheckBox(option.Description, "BoolValue");
                    check.DataContext = option;
                    panel.Children.Add(check);
                    continue;
                }
                var caption = Caption(option.Description);
                panel.Children.Add(caption);
                var text = BoundTextBox("TextValue");
                text.DataContext = option;
                var invalid = new Style(typeof(TextBox));
                var trigger = new DataTrigger { Binding = new Binding("IsValid"), Value = false };
                trigger.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Firebrick));
                invalid.Triggers.Add(trigger);
                text.Style = invalid;
                panel.Children.Add(text);
            }
            return panel;
        }

        /// <summary>
        /// A list of check boxes over a collection of the page: the caption is the item's
        /// property (or name with count/total), ticked by its flag, enabled by its enable flag.
        /// </summary>
        private static ItemsControl CheckList(string itemsPath, string captionPath, string checkedPath, string enabledPath)
        {
            var factory = new FrameworkElementFactory(typeof(CheckBox));
            factory.SetValue(MarginProperty, new Thickness(2));
            if (captionPath != null)
            {
                factory.SetBinding(ContentControl.ContentProperty, new Binding(captionPath));
            }
            else
            {
                var caption = new MultiBinding { StringFormat = "{0} ({1}/{2})" };
                caption.Bindings.Add(new Binding("Name"));
                caption.Bindings.Add(new Binding("Count"));
                caption.Bindings.Add(new Binding("Total"));
                factory.SetBinding(ContentControl.ContentProperty, caption);
            }
            factory.SetBinding(ToggleButton.IsCheckedProperty, new Binding(checkedPath) { Mode = BindingMode.TwoWay });
            if (enabledPath != null)
                factory.SetBinding(IsEnabledProperty, new Binding(enabledPath));

            var list = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = factory }, Margin = new Thickness(8, 0, 0, 4) };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            return list;
        }

        private static TextBlock Header(string text)
        {
            return new TextBlock { Text = text, FontWeight = FontWeights.Bold, FontSize = 14, Margin = new Thickness(0, 0, 0, 8) };
        }

        private static TextBlock Caption(string text)
        {
            return new TextBlock { Text = text, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 8, 0, 2), TextWrapping = TextWrapping.Wrap };
        }

        private static TextBox BoundTextBox(string path)
        {
            var box = new TextBox { Margin = new Thickness(0, 2, 0, 2) };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return box;
        }

        private static CheckBox BoundCheckBox(string text, string path)
        {
            var box = new CheckBox { Content = text, Margin = new Thickness(2) };
            box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(path) { Mode = BindingMode.TwoWay });
            return box;
        }

        /// <summary>
        /// Password boxes cannot be bound, so the security page passes the text by hand, both
        /// ways (the page clears the password when no output is chosen).
        /// </summary>
        private class SecurityPageView : StackPanel
        {
            private readonly SecurityPageVM _page;
            private readonly PasswordBox _password;
            private readonly PasswordBox _confirmation;

            public SecurityPageView(SecurityPageVM page)
            {
                _page = page;
                Children.Add(Header(page.DisplayName));
                Children.Add(Caption(ResourceService.GetString("MultipleReportApplyTo")));
                Children.Add(BoundCheckBox(ResourceService.GetString("MultipleReportWord"), "ApplyToWord"));
                Children.Add(BoundCheckBox(ResourceService.GetString("MultipleReportExcel"), "ApplyToExcel"));
                Children.Add(BoundCheckBox(ResourceService.GetString("MultipleReportPdf"), "ApplyToPdf"));

                Children.Add(Caption(ResourceService.GetString("ReportConfiguratorPassword")));
                _password = new PasswordBox { Margin = new Thickness(0, 2, 0, 2) };
                _password.SetBinding(IsEnabledProperty, new Binding("Applyable"));
                _password.PasswordChanged += (s, e) => _page.Password = _password.Password;
                Children.Add(_password);

                Children.Add(Caption(ResourceService.GetString("ReportConfiguratorConfirmPassword")));
                _confirmation = new PasswordBox { Margin = new Thickness(0, 2, 0, 2) };
                _confirmation.SetBinding(IsEnabledProperty, new Binding("ConfirmEnable"));
                _confirmation.PasswordChanged += (s, e) => _page.ConfirmationPassword = _confirmation.Password;
                Children.Add(_confirmation);

                _password.Password = page.Password ?? string.Empty;
                _confirmation.Password = page.ConfirmationPassword ?? string.Empty;
                page.PropertyChanged += OnPageChanged;
                Unloaded += (s, e) => _page.PropertyChanged -= OnPageChanged;
            }

            private void OnPageChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Password" && _password.Password != (_page.Password ?? string.Empty))
                    _password.Password = _page.Password ?? string.Empty;
                if (e.PropertyName == "ConfirmationPassword" && _confirmation.Password != (_page.ConfirmationPassword ?? string.Empty))
                    _confirmation.Password = _page.ConfirmationPassword ?? string.Empty;
            }
        }
    }
}
