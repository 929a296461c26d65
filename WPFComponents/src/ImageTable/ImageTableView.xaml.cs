/*
 * Hosts a data grid surrounded by four optional side panes (left, top, right, bottom) whose
 * content types, open states and sizes come from a TableLayout. Assigning ViewLayout creates each
 * pane's content by reflection and then opens or closes it through the matching IsXPaneOpen
 * dependency property. Each property change goes through a static callback to a SetXPaneState
 * method, which resizes the pane's grid row or column and the shared main row or column, and
 * writes the pane's size back into the layout when it closes. RefreshLayout copies current pane
 * sizes and grid columns into the layout, but only once the Loaded handler has set _canSaveLayout.
 * Dispose disposes pane content, empties the pane map and then raises BeforeCleanup through
 * CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WPFComponents.Controls.Grid;
using WPFComponents.Core;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils;
using WPFComponents.Utils.Behaviors;
using WPFComponents.WPFGrid;
using Services.Logger;

namespace WPFComponents.ImageTable
{
    /// <summary>
    ///     image_table view component
    /// </summary>
    public partial class ImageTableView : UserControl, IDisposable, INotifyCleanUp, ICleanUp
    {
        /// <summary>
        ///     general image size categories
        /// </summary>
        public const long SmallImageSize = 30000; // up to 30K
        public const long MediumImageSize = 100000; // up to 100K
        public const long LargeImageSize = 500000;  // above 500K

        /// <summary>
        /// Maps each side to its XAML content host; SetPanesContent looks up containers here and
        /// Dispose empties it, after which any lookup throws and is caught and logged in
        /// SetPanesContent.
        /// </summary>
        private readonly Dictionary<PaneTypes, ContentControl> _panes;
        /// <summary>
        /// Maps each side to a setter of its IsXPaneOpen property, so SetPanesContent can open or
        /// close a pane by key; each setter raises the property's change callback when the value
        /// changes.
        /// </summary>
        private readonly Dictionary<PaneTypes, Action<bool>> _panesVisibility;
        /// <summary>
        /// Backing field for ViewLayout; null means no layout, and every method that reads the
        /// layout checks for null first.
        /// </summary>
        private TableLayout _viewerLayout;
        /// <summary>
        /// Stays false until the Loaded handler runs; RefreshLayout called before that only clears
        /// SaveChanges and returns.
        /// </summary>
        private bool _canSaveLayout;

        /// <summary>
        ///     init new ImageTableView instance
        /// </summary>
        public ImageTableView()
        {
            // Must run before the dictionaries are built, because they capture the XAML-named
            // content controls, which are null until the component is initialized.
            InitializeComponent();

            _panes = new Dictionary<PaneTypes, ContentControl>
                        {
                            { PaneTypes.Left, LeftPaneContent },
                            { PaneTypes.Top, TopPaneContent },
                            { PaneTypes.Right, RightPaneContent },
                            { PaneTypes.Bottom, BottomPaneContent }
                        };
            _panesVisibility = new Dictionary<PaneTypes, Action<bool>>
                                {
                                    { PaneTypes.Left, isOpen => IsLeftPaneOpen = isOpen },
                                    { PaneTypes.Top, isOpen => IsTopPaneOpen = isOpen },
                                    { PaneTypes.Right, isOpen => IsRightPaneOpen = isOpen },
                                    { PaneTypes.Bottom, isOpen => IsBottomPaneOpen = isOpen }
                                };

            // The handler enables layout saving and sets keyboard focus; Loaded can fire again
            // each time the control is re-added to the visual tree.
            Loaded += ImageTableView_Loaded;
        }

        /// <summary>
        ///     get the associated data grid
        /// </summary>
        public MSDataGrid Grid
        {
            // Exposes the XAML-named grid; RefreshLayout reads its column layout through this
            // property.
            get { return _grid; }
        }

        #region Handling side panes

        #region IsRightPaneOpen DependencyProperty

        /// <summary>
        /// IsRightPaneOpen DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsRightPaneOpenProperty =
            DependencyProperty.Register("IsRightPaneOpen",
                             typeof(bool),
                             typeof(ImageTableView),
                             new UIPropertyMetadata(false, IsRightPaneOpenChanged));

        /// <summary>
        /// Gets or sets the IsRightPaneOpen property
        /// </summary>
        public bool IsRightPaneOpen
        {
            get { return (bool)GetValue(IsRightPaneOpenProperty); }
            // SetValue invokes the registered change callback only when the effective value
            // changes, so assigning the current value does not resize anything.
            set { SetValue(IsRightPaneOpenProperty, value); }
        }

        #endregion

        #region IsTopPaneOpen DependencyProperty

        /// <summary>
        /// IsTopPaneOpen DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsTopPaneOpenProperty =
            DependencyProperty.Register("IsTopPaneOpen",
                             typeof(bool),
                             typeof(ImageTableView),
                             new UIPropertyMetadata(false, IsTopPaneOpenChanged));

        /// <summary>
        /// Gets or sets the IsTopPaneOpen property
        /// </summary>
        public bool IsTopPaneOpen
        {
            get { return (bool)GetValue(IsTopPaneOpenProperty); }
            set { SetValue(IsTopPaneOpenProperty, value); }
        }

        #endregion

        #region IsLeftPaneOpen DependencyProperty

        /// <summary>
        /// IsLeftPaneOpen DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsLeftPaneOpenProperty =
            DependencyProperty.Register("IsLeftPaneOpen",
                             typeof(bool),
                             typeof(ImageTableView),
                             new UIPropertyMetadata(false, IsLeftPaneOpenChanged));

        /// <summary>
        /// Gets or sets the IsLeftPaneOpen property
        /// </summary>
        public bool IsLeftPaneOpen
        {
            get { return (bool)GetValue(IsLeftPaneOpenProperty); }
            set { SetValue(IsLeftPaneOpenProperty, value); }
        }

        #endregion

        #region IsBottomPaneOpen DependencyProperty

        /// <summary>
        /// IsBottomPaneOpen DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsBottomPaneOpenProperty =
            DependencyProperty.Register("IsBottomPaneOpen",
                             typeof(bool),
                             typeof(ImageTableView),
                             new UIPropertyMetadata(false, IsBottomPaneOpenChanged));

        /// <summary>
        /// Gets or sets the IsBottomPaneOpen property
        /// </summary>
        public bool IsBottomPaneOpen
        {
            get { return (bool)GetValue(IsBottomPaneOpenProperty); }
            set { SetValue(IsBottomPaneOpenProperty, value); }
        }

        #endregion

        /// <summary>
        ///     get/set the view layout state
        /// </summary>
        public TableLayout ViewLayout
        {
            get { return _viewerLayout; }
            set
            {
                // Content is built immediately on assignment; panes whose new entry has no content
                // type keep whatever content their container already held.
                _viewerLayout = value;
                SetPanesContent();
            }
        }

        /// <summary>
        ///     create the content of each pane
        /// </summary>
        private void SetPanesContent()
        {
            // With no layout there is nothing to build, so the panes keep their current content
            // and state.
            if (ViewLayout == null)
            {
                return;
            }

            foreach (var pane in ViewLayout.Panes)
            {
                // if the pane state doesn't contain any content check the next one
                if (pane.Value.ContentType == null)
                {
                    continue;
                }

                try
                {
                    // Indexing throws KeyNotFoundException once Dispose has cleared _panes; the
                    // catch below logs it and the loop moves on.
                    var container = _panes[pane.Key];

                    // A content type marked with RestrictLoadingAttribute whose IsLoadingEnabled
                    // is false is skipped entirely, so no instance is created and the pane's open
                    // state is left unchanged.
                    var restrictLoading = (RestrictLoadingAttribute)Attribute.GetCustomAttribute(pane.Value.ContentType, typeof(RestrictLoadingAttribute));
                    if (restrictLoading != null && !restrictLoading.IsLoadingEnabled)
                    {
                        continue;
                    }
                    // Activator.CreateInstance needs a public parameterless constructor; if it
                    // throws, the visibility setter below is never invoked for this pane.
                    container.Content = Activator.CreateInstance(pane.Value.ContentType);
                    // Content must be assigned before the pane is opened, because SetXPaneState
                    // immediately closes a pane whose content is null.
                    _panesVisibility[pane.Key].Invoke(pane.Value.IsOpen);
                }
                catch (Exception e)
                {
                    // The failure is logged and the loop continues, so one broken content type
                    // does not stop the other panes from loading.
                    ServiceLog.Error("Failed to create content:'{0}' for Pane:'{1}', Error:{2}", pane.Value.ContentType, pane.Key, e);
                }
            }
        }

        /// <summary>
        ///     refresh the view layout (include model layout and grid layout)
        /// </summary>
        public void RefreshLayout()
        {
            // Every exception is logged and swallowed, so callers never see a failure to refresh
            // the layout.
            try
            {
                if (ViewLayout == null)
                {
                    return;
                }

                if (!_canSaveLayout)
                {
                    // Once SaveChanges is cleared here, later calls after Loaded also skip the
                    // saving branch unless something else sets it back to true.
                    ViewLayout.SaveChanges = false;
                    return;
                }

                if (ViewLayout.SaveChanges)
                {
                    // Columns are captured first; RefreshPanesLayout then writes open panes' sizes
                    // into their entries, and any pane reporting HasChanges marks the whole layout
                    // as changed.
                    var columns = Grid.GetCurrentColumnsLayout();
                    RefreshPanesLayout();
                    if (ViewLayout.Panes.Any(p => p.Value.HasChanges))
                    {
                        ViewLayout.HasChanges = true;
                    }
                    // Columns are replaced when the layout already has changes or any column
                    // reports IsChanged. For example, with no pane changes and one resized column
                    // flagged IsChanged, the column list is rewritten and HasChanges becomes true.
                    if (ViewLayout.HasChanges || columns.FirstOrDefault(col => col.IsChanged) != null)
                    {
                        ViewLayout.Columns.Clear();
                        ViewLayout.Columns.AddRange(columns);
                        ViewLayout.HasChanges = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
            }
        }
        
        /// <summary>
        /// Saves the last dimensions changes.
        /// </summary>
        private void RefreshPanesLayout()
        {
            if (ViewLayout == null)
            {
                return;
            }

            // One local variable is reused for each open pane's layout entry.
            PaneLayout layout;

            // Only open panes are recorded here; a closed pane's size was already stored by its
            // SetXPaneState call when it was collapsed.
            if (IsTopPaneOpen)
            {
                layout = ViewLayout.Panes[PaneTypes.Top];
                layout.IsOpen = true;
                if (_topPaneRow.Height.IsStar)
                {
                    // Stores the pane's share as a normalized star fraction. Example: main 1.4*
                    // and top 0.6* give 0.6 / (1.4 + 0.6) = 0.3*, the same result as main 0.7* and
                    // top 0.3*.
                    layout.Size = new GridLength(GetRelativeValue(_mainRow.Height.Value, _topPaneRow.Height.Value), GridUnitType.Star);
                }
                else
                {
                    // Pixel or Auto heights are stored unchanged, because they are not relative to
                    // the main row.
                    layout.Size = _topPaneRow.Height;
                }
            }

            // Same as the top pane, but measured against the shared main column's width.
            if (IsRightPaneOpen)
            {
                layout = ViewLayout.Panes[PaneTypes.Right];
                layout.IsOpen = true;
                if (_rightPaneColumn.Width.IsStar)
                {
                    layout.Size = new GridLength(GetRelativeValue(_mainColumn.Width.Value, _rightPaneColumn.Width.Value), GridUnitType.Star);
                }
                else
                {
                    layout.Size = _rightPaneColumn.Width;
                }
            }

            // Same calculation as the right pane, also measured against _mainColumn.
            if (IsLeftPaneOpen)
            {
                layout = ViewLayout.Panes[PaneTypes.Left];
                layout.IsOpen = true;
                if (_leftPaneColumn.Width.IsStar)
                {
                    layout.Size = new GridLength(GetRelativeValue(_mainColumn.Width.Value, _leftPaneColumn.Width.Value), GridUnitType.Star);
                }
                else
                {
                    layout.Size = _leftPaneColumn.Width;
                }
            }

            // Same as the top pane, measured against _mainRow, which the top pane shares.
            if (IsBottomPaneOpen)
            {
                layout = ViewLayout.Panes[PaneTypes.Bottom];
                layout.IsOpen = true;
                if (_bottomPaneRow.Height.IsStar)
                {
                    layout.Size = new GridLength(GetRelativeValue(_mainRow.Height.Value, _bottomPaneRow.Height.Value), GridUnitType.Star);
                }
                else
                {
                    layout.Size = _bottomPaneRow.Height;
                }
            }
        }

        /// <summary>
        /// Calculates the relative value of pane to main panel.
        /// </summary>
        /// <param name="main">The main.</param>
        /// <param name="pane">The pane.</param>
        /// <returns></returns>
        private static double GetRelativeValue(double main, double pane)
        {
            // Returns the pane's fraction of the combined star total, for example main 0.75 and
            // pane 0.25 give 0.25; when both are zero the double division yields NaN rather than
            // throwing.
            return (pane / (main + pane));
        }

        #region DP property listeners

        /// <summary>
        /// IsTopPaneOpenChanged event handler
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void IsTopPaneOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Dependency property callbacks are static, so the instance comes from d; senders that
            // are not this control are ignored.
            var owner = d as ImageTableView;
            if (owner == null)
            {
                return;
            }

            // NewValue is the boxed bool that was just assigned to IsTopPaneOpen.
            bool newState = (bool)e.NewValue;
            owner.SetTopPaneState(newState);
        }

        /// <summary>
        /// IsRightPaneOpenChanged event handler
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void IsRightPaneOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same routing as the top pane callback, forwarding the new bool to SetRightPaneState.
            var owner = d as ImageTableView;
            if (owner == null)
            {
                return;
            }

            bool newState = (bool)e.NewValue;
            owner.SetRightPaneState(newState);
        }

        /// <summary>
        /// IsLeftPaneOpenChanged event handler
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void IsLeftPaneOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same routing as the top pane callback, forwarding the new bool to SetLeftPaneState.
            var owner = d as ImageTableView;
            if (owner == null)
            {
                return;
            }

            bool newState = (bool)e.NewValue;
            owner.SetLeftPaneState(newState);
        }

        /// <summary>
        /// IsBottomPaneOpenChanged event handler
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void IsBottomPaneOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same routing as the top pane callback, forwarding the new bool to
            // SetBottomPaneState.
            var owner = d as ImageTableView;
            if (owner == null)
            {
                return;
            }

            bool newState = (bool)e.NewValue;
            owner.SetBottomPaneState(newState);
        }

        #endregion
        #region Pane Layout Changes Methods

        /// <summary>
        /// Handles the pane open state changed.
        /// </summary>
        /// <param name="isOpen">if set to <c>true</c> [is open].</param>
        private void SetTopPaneState(bool isOpen)
        {
            // The requested state is recorded before checking content. When opening is refused for
            // null content, resetting the property re-enters this method with false, which records
            // false, stores the current size and collapses the row.
            if (ViewLayout != null)
            {
                ViewLayout.Panes[PaneTypes.Top].IsOpen = isOpen;
            }
            if (isOpen)
            {
                if (TopPaneContent.Content == null)
                {
                    // Assigning the property inside its own change callback raises the callback
                    // again with false, taking the close branch below.
                    IsTopPaneOpen = false;
                }
                else
                {
                    // Restores the stored size, or 1* when there is no layout. Example: stored
                    // 0.3* gives top 0.3* and main 0.7*; a stored 200 pixels gives a fixed
                    // 200-pixel top row and main 1*.
                    _topPaneRow.Height = ViewLayout != null ? ViewLayout.Panes[PaneTypes.Top].Size : new GridLength(1, GridUnitType.Star);
                    // _mainRow is shared with the bottom pane, so whichever of the two opened last
                    // decides the main row's star value.
                    _mainRow.Height = _topPaneRow.Height.IsStar ? new GridLength(1 - _topPaneRow.Height.Value, GridUnitType.Star): new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                if (ViewLayout != null)
                {
                    // The size is saved before collapsing so that reopening the pane restores it;
                    // a star size is normalized the same way as in RefreshPanesLayout.
                    if (_topPaneRow.Height.IsStar)
                    {
                        ViewLayout.Panes[PaneTypes.Top].Size = new GridLength(GetRelativeValue(_mainRow.Height.Value, _topPaneRow.Height.Value), GridUnitType.Star);
                    }
                    else
                    {
                        ViewLayout.Panes[PaneTypes.Top].Size = _topPaneRow.Height;
                    }
                }
                // The pane row collapses to zero pixels and the main row returns to 1*, taking all
                // remaining height.
                _topPaneRow.Height = new GridLength(0);
                _mainRow.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Mirrors SetTopPaneState for the bottom row: it records the state, refuses to open
        /// without content, restores the stored size on open and saves it on close, sharing
        /// _mainRow with the top pane.
        /// </summary>
        private void SetBottomPaneState(bool isOpen)
        {
            if (ViewLayout != null)
            {
                ViewLayout.Panes[PaneTypes.Bottom].IsOpen = isOpen;
            }
            if (isOpen)
            {
                if (BottomPaneContent.Content == null)
                {
                    IsBottomPaneOpen = false;
                }
                else
                {
                    _bottomPaneRow.Height = ViewLayout != null ? ViewLayout.Panes[PaneTypes.Bottom].Size : new GridLength(1, GridUnitType.Star);
                    _mainRow.Height = _bottomPaneRow.Height.IsStar ? new GridLength(1 - _bottomPaneRow.Height.Value, GridUnitType.Star) : new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                if (ViewLayout != null)
                {
                    if (_bottomPaneRow.Height.IsStar)
                    {
                        ViewLayout.Panes[PaneTypes.Bottom].Size = new GridLength(GetRelativeValue(_mainRow.Height.Value, _bottomPaneRow.Height.Value), GridUnitType.Star);
                    }
                    else
                    {
                        ViewLayout.Panes[PaneTypes.Bottom].Size = _bottomPaneRow.Height;
                    }
                }
                _bottomPaneRow.Height = new GridLength(0);
                _mainRow.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Mirrors SetTopPaneState for the right column, adjusting the shared _mainColumn width
        /// instead of a row height.
        /// </summary>
        private void SetRightPaneState(bool isOpen)
        {
            if (ViewLayout != null)
            {
                ViewLayout.Panes[PaneTypes.Right].IsOpen = isOpen;
            }
            if (isOpen)
            {
                if (RightPaneContent.Content == null)
                {
                    IsRightPaneOpen = false;
                }
                else
                {
                    _rightPaneColumn.Width = ViewLayout != null ? ViewLayout.Panes[PaneTypes.Right].Size : new GridLength(1, GridUnitType.Star);
                    _mainColumn.Width = _rightPaneColumn.Width.IsStar ? new GridLength(1 - _rightPaneColumn.Width.Value, GridUnitType.Star) : new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                if (ViewLayout != null)
                {
                    if (_rightPaneColumn.Width.IsStar)
                    {
                        ViewLayout.Panes[PaneTypes.Right].Size = new GridLength(GetRelativeValue(_mainColumn.Width.Value, _rightPaneColumn.Width.Value), GridUnitType.Star);
                    }
                    else
                    {
                        ViewLayout.Panes[PaneTypes.Right].Size = _rightPaneColumn.Width;
                    }
                }
                _rightPaneColumn.Width = new GridLength(0);
                _mainColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Mirrors SetRightPaneState for the left column; because both use _mainColumn, the side
        /// pane opened last sets the main column's star value.
        /// </summary>
        private void SetLeftPaneState(bool isOpen)
        {
            if (ViewLayout != null)
            {
                ViewLayout.Panes[PaneTypes.Left].IsOpen = isOpen;
            }
            if (isOpen)
            {
                if (LeftPaneContent.Content == null)
                {
                    IsLeftPaneOpen = false;
                }
                else
                {
                    _leftPaneColumn.Width = ViewLayout != null ? ViewLayout.Panes[PaneTypes.Left].Size : new GridLength(1, GridUnitType.Star);
                    _mainColumn.Width = _leftPaneColumn.Width.IsStar ? new GridLength(1 - _leftPaneColumn.Width.Value, GridUnitType.Star) : new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                if (ViewLayout != null)
                {
                    if (_leftPaneColumn.Width.IsStar)
                    {
                        ViewLayout.Panes[PaneTypes.Left].Size = new GridLength(GetRelativeValue(_mainColumn.Width.Value, _leftPaneColumn.Width.Value), GridUnitType.Star);
                    }
                    else
                    {
                        ViewLayout.Panes[PaneTypes.Left].Size = _leftPaneColumn.Width;
                    }
                }
                _leftPaneColumn.Width = new GridLength(0);
                _mainColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        #region Side panes GUI handling

        /// <summary>
        /// Adds the field_click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void AddFieldClick(object sender, RoutedEventArgs e)
        {
            // The cast throws if the handler is attached to anything other than a Button, and the
            // button must have a ContextMenu.
            var btn = (Button)sender;
            // open the context menu at the button
            btn.ContextMenu.PlacementTarget = btn;
            // Setting PlacementTarget first makes the menu position itself relative to the clicked
            // button when it opens.
            btn.ContextMenu.IsOpen = true;
        }

        #region BookmarkButtonClicked Event

        /// <summary>
        ///     event BookmarkButtonClicked
        /// </summary>
        public event EventHandler<BookmarkCommandEventArgs> BookmarkButtonClicked;

        #endregion

        #region BookmarkOperationsButtonClicked Event

        /// <summary>
        ///     event BookmarkOperationsButtonClicked
        /// </summary>
        public event EventHandler<BookmarkCommandEventArgs> BookmarkOperationsButtonClicked;

        #endregion

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// Handles the Loaded event of the ImageTableView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ImageTableView_Loaded(object sender, RoutedEventArgs e)
        {
            // Allow save layout only after layout has been loaded
            _canSaveLayout = true;
            // Focus goes to the text box first and then to the grid, so the grid ends up holding
            // keyboard focus.
            Keyboard.Focus(focusTextBox);
            Keyboard.Focus(_grid);
        }

        #region IDisposable Members

        /// <summary>
        /// release the component resources
        /// </summary>
        public void Dispose()
        {
            // Each pane's content is disposed when it implements IDisposable and is then detached,
            // so its container no longer references it.
            foreach (var container in _panes.Values)
            {
                if (container == null)
                {
                    continue;
                }

                var disposable = container.Content as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                container.Content = null;
            }
            // After this, SetPanesContent can no longer find any container, and every pane it
            // tries to fill fails and is logged.
            _panes.Clear();
            // BeforeCleanup is raised last, after all pane content has already been disposed.
            CleanUp();
        }

        #endregion
        #region ICleanUp Members

        /// <summary>
        ///     cleanup all resources and items that needs to be removed when closing a case
        /// </summary>
        public void CleanUp()
        {
            // The handler is copied to a local first, so a subscriber removing itself between the
            // null check and the call cannot cause a null invocation.
            var handler = BeforeCleanup;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     occurs before CleanUp is invoked, this event is applicable only for ICleanUp implementators
        /// </summary>
        public event EventHandler BeforeCleanup;

        #endregion

    }
}
