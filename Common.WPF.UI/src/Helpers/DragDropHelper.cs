namespace Common.WPF.UI.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Helpers.DragDrop;

    /// <summary>
    /// Exposes attached behaviors that support drag and drop operations via the 
    /// framework's built-in drag and drop support.
    /// </summary>
    public static class DragDropHelper
    {
        #region Attached properties and dependency properties

        /// <summary>
        /// Command run on drop. Its parameter is the dragged element's DataContext, and CanExecute
        /// with the same value sets CanDrop when a drag enters.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached(
              "DropCommand",
              typeof(ICommand),
              typeof(DragDropHelper),
              new UIPropertyMetadata(null));

        /// <summary>
        /// Marks the element that hosts the floating preview. Every drag source needs a marked
        /// element at or above it in the visual tree.
        /// </summary>
        public static readonly DependencyProperty IsDragEreaProperty =
        DependencyProperty.RegisterAttached("IsDragErea", typeof(bool), typeof(DragDropHelper),
        new UIPropertyMetadata(false));

        /// <summary>
        /// Template for the floating preview. It is read from the drag source, and the preview's
        /// content is the DragInfo, not the dragged data.
        /// </summary>
        public static readonly DependencyProperty DragTemplateProperty = DependencyProperty.RegisterAttached(
            "DragTemplate", typeof(DataTemplate), typeof(DragDropHelper));

        public static DataTemplate GetDragTemplate(UIElement target)
        {
            return (DataTemplate)target.GetValue(DragTemplateProperty);
        }

        public static void SetDragTemplate(UIElement target, DataTemplate value)
        {
            target.SetValue(DragTemplateProperty, value);
        }

        /// <summary>
        /// Identifies the attached IsDragSource property.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached(
            "IsDragSource",
            typeof(bool),
            typeof(DragDropHelper),
            new UIPropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached(
            "IsDropTarget",
            typeof(bool),
            typeof(DragDropHelper),
            new UIPropertyMetadata(false, IsDropTargetChanged));

        /// <summary>
        /// Set true on drag enter and false on drag leave, so drop target styles can react to a
        /// hovering drag.
        /// </summary>
        public static readonly DependencyProperty IsDragOverDropProperty =
            DependencyProperty.RegisterAttached(
            "IsDragOverDrop",
            typeof(bool),
            typeof(DragDropHelper),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Style for the preview container, read from the drag source. When it is null, the default
        /// DragContentControl style stays.
        /// </summary>
        public static readonly DependencyProperty DragContainerStyleProperty =
            DependencyProperty.RegisterAttached(
              "DragContainerStyle",
              typeof(Style),
              typeof(DragDropHelper),
              new UIPropertyMetadata(null));

        /// <summary>
        /// Links each drag source to its drag area. The change callback moves the DragOver and Drop
        /// handlers from the old area to the new one.
        /// </summary>
        private static readonly DependencyProperty DragEreaControlProperty =
            DependencyProperty.RegisterAttached(
              "DragEreaControl",
              typeof(FrameworkElement),
              typeof(DragDropHelper),
              new UIPropertyMetadata(null, DragAreaChanged));

        /// <summary>
        /// Gets the specified object's drag container style.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <returns>The drag container style.</returns>
        public static Style GetDragContainerStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(DragContainerStyleProperty);
        }

        /// <summary>
        /// Sets the specified object's drag container style.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetDragContainerStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(DragContainerStyleProperty, value);
        }

        private static FrameworkElement GetDragEreaControl(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(DragEreaControlProperty);
        }

        private static void SetDragEreaControl(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(DragEreaControlProperty, value);
        }

        /// <summary>
        /// Gets the specified object's value indicating whether the element is a drag source.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <returns>
        /// A value indicating whether the element is a drag source.
        /// </returns>
        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the element is a drag source.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// Gets the specified object's value indicating whether the element is a drop target.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <returns>
        /// A value indicating whether the element is a drop target.
        /// </returns>
        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the element is a drop target.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the element is a drag erea.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <returns>
        /// A value indicating whether the element is a drag erea.
        /// </returns>
        public static bool GetIsDragErea(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragEreaProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the element is a drag erea.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetIsDragErea(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragEreaProperty, value);
        }

        /// <summary>
        /// Gets the specified object's drop command.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <returns>The drop command.</returns>
        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        /// <summary>
        /// Sets the specified object's drop command.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetDropCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DropCommandProperty, value);
        }

        /// <summary>
        /// Gets the specified object's value indicating whether an item is being dragged over 
        /// and dropped onto the object.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <returns>
        /// A value indicating if an item is being dragged over and dropped onto the object.
        /// </returns>
        public static bool GetIsDragOverDrop(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragOverDropProperty);
        }

        /// <summary>
        /// Sets a value indicating whether an item is being dragged over.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <param name="value">The value.</param>
        public static void SetIsDragOverDrop(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragOverDropProperty, value);
        }

        #endregion Attached properties and dependency properties

        #region Property changed callbacks

        /// <summary>
        /// Is Drag source property changed callback.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Property changed event args.</param>
        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a FrameworkElement is accepted here; any other element fails the cast.
            var uiElement = (FrameworkElement)d;
            if ((bool)e.NewValue)
            {
                // This callback runs only when the value changes, so handlers are added once per
                // false-to-true change and never twice.
                uiElement.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                uiElement.PreviewMouseMove += DragSource_PreviewMouseMove;
                // The area is looked up when the property is set, so the source must already be in
                // the visual tree under a marked element. GetDragErea throws when none is found,
                // so null here means the marked element is not a FrameworkElement.
                var dragEreaControl = GetDragErea(uiElement );
                if (dragEreaControl == null)
                {
                    throw new ArgumentException("Drag erea not found");
                }

                SetDragEreaControl(uiElement, dragEreaControl);
            }
            else
            {
                uiElement.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
                uiElement.PreviewMouseMove -= DragSource_PreviewMouseMove;
                // Clearing the link removes this source's handler pair from its area through
                // DragAreaChanged. Each source linked to one area adds its own pair, so area
                // handlers run once per linked source.
                SetDragEreaControl(uiElement, null);
            }
        }

        /// <summary>
        /// Is drop target property changed callback.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Property changed event args.</param>
        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = (UIElement)d;
            if ((bool)e.NewValue)
            {
                // Without AllowDrop the element receives no drag events. The tunnelling Preview
                // events reach the target before its children.
                uiElement.AllowDrop = true;
                uiElement.PreviewDragEnter += DropTarget_PreviewDragEnter;
                uiElement.PreviewDragLeave += DropTarget_PreviewDragLeave;
                uiElement.PreviewDragOver += DropTarget_PreviewDragOver;
                uiElement.PreviewDrop += DropTarget_PreviewDrop;
            }
            else
            {
                uiElement.AllowDrop = false;
                uiElement.PreviewDragEnter -= DropTarget_PreviewDragEnter;
                uiElement.PreviewDragLeave -= DropTarget_PreviewDragLeave;
                uiElement.PreviewDragOver -= DropTarget_PreviewDragOver;
                uiElement.PreviewDrop -= DropTarget_PreviewDrop;
            }
        }

        /// <summary>
        /// DragArea property changed callback.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Property changed event args.</param>
        private static void DragAreaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The new area gets AllowDrop so DragOver fires anywhere inside it and the preview can
            // follow the pointer across the whole area. The old area keeps AllowDrop.
            if (e.NewValue != null)
            {
                var uiElement = (UIElement)e.NewValue;
                uiElement.AllowDrop = true;
                uiElement.DragOver += Erea_DragOver;
                uiElement.Drop += Erea_Drop;
            }

            if (e.OldValue != null)
            {
                var uiElement = (UIElement)e.OldValue;
                uiElement.DragOver -= Erea_DragOver;
                uiElement.Drop -= Erea_Drop;
            }
        }

        #endregion Property changed callbacks

        #region Event handlers

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each left press replaces any earlier DragInfo. The position is relative to the root,
            // and the data is the sender's DataContext at press time.
            _dragInfo = new DragInfo(sender as FrameworkElement, e.GetPosition(null));
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragInfo != null && e.LeftButton == MouseButtonState.Pressed)
            {
                var dragStartPosition = _dragInfo.DragStartPosition;

                var currentPosition = e.GetPosition(null);

                // A drag starts only after the pointer passes the system threshold on either axis.
                // With a threshold of 4, a move from (10,10) to (15,11) starts one, since 5 > 4.
                if ((Math.Abs(currentPosition.X - dragStartPosition.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(currentPosition.Y - dragStartPosition.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    // Sources with a null DataContext do not start a drag.
                    if (_dragInfo.Data != null)
                    {
                        // DoDragDrop blocks until the drop completes or is cancelled. Drag and
                        // preview state is cleared only after it returns, so every drag handler
                        // still sees _dragInfo.
                        System.Windows.DragDrop.DoDragDrop(_dragInfo.VisualSource, _dragInfo.Data, _dragInfo.Effects);
                        _dragInfo = null;
                        DragEreaAdorner = null;
                    }
                }
            }
        }

        private static void Erea_DragOver(object sender, DragEventArgs e)
        {
            // The preview is created on the first DragOver during a drag started here. Drags from
            // elsewhere leave _dragInfo null and get no preview.
            if (DragEreaAdorner == null && _dragInfo != null)
            {
                CreateDragEreaAdorner(sender as UIElement);
            }

            if (DragEreaAdorner != null)
            {
                var ereaPos = e.GetPosition(sender as UIElement);
                var visual = _dragInfo.VisualSource;
                // Centres the preview on the pointer using the source's size. A pointer at
                // (200,150) over a 100x40 source puts the preview at (150,130).
                DragEreaAdorner.MousePosition = new Point(ereaPos.X - (visual.ActualWidth / 2),
                                                     ereaPos.Y - visual.ActualHeight/2);
                DragEreaAdorner.InvalidateVisual();
            }
        }

        /// <summary>
        /// Removes the preview for drops inside the area but outside any drop target.
        /// </summary>
        private static void Erea_Drop(object sender, DragEventArgs e)
        {
            DragEreaAdorner = null;
        }

        private static void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (_dragInfo != null)
            {
                _dragInfo.IsOverDropErea = true;
                var dropCommand = GetDropCommand(sender as DependencyObject);
                // CanDrop is computed only on enter, not on each DragOver, so a CanExecute change
                // while hovering shows only after the pointer re-enters.
                _dragInfo.CanDrop = false;
                if (dropCommand != null)
                {
                    _dragInfo.CanDrop = dropCommand.CanExecute(_dragInfo.Data);
                }
                SetIsDragOverDrop(sender as DependencyObject, true);
            }
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            if (_dragInfo != null)
            {
                _dragInfo.IsOverDropErea = false;
                _dragInfo.CanDrop = false;
            }
            // Cleared whether or not _dragInfo is set.
            SetIsDragOverDrop(sender as DependencyObject, false);
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (_dragInfo != null)
            {
                _dragInfo.IsOverDropErea = true;
            }
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            var dropCommand = GetDropCommand(sender as DependencyObject);
            if (dropCommand != null && _dragInfo != null)
            {
                // CanExecute is checked again at drop time, so a target that became unavailable
                // during the hover does not execute.
                if (dropCommand.CanExecute(_dragInfo.Data))
                {
                    dropCommand.Execute(_dragInfo.Data);
                }
            }
            // Handling the tunnelling drop stops the bubbling Drop, so Erea_Drop does not run for
            // drops on targets. The preview is removed here instead.
            e.Handled = true;
            DragEreaAdorner = null;
        }

        #endregion Event handlers

        #region Methods

        /// <summary>
        /// Template and style come from the drag source, not the area. Content and DataContext are
        /// both the DragInfo, so templates can bind to Data, CanDrop and IsOverDropErea.
        /// </summary>
        private static void CreateDragEreaAdorner(UIElement dragErea)
        {
            var dragTemplate = GetDragTemplate(_dragInfo.VisualSource);
            var dragContainerStyle = GetDragContainerStyle(_dragInfo.VisualSource);

            var dragContainer = new DragContentControl();
            if (dragContainerStyle != null)
            {
                dragContainer.Style = dragContainerStyle;
            }
            if (dragTemplate != null)
            {
                dragContainer.ContentTemplate = dragTemplate;
            }
            dragContainer.DataContext = _dragInfo;
            dragContainer.Content = _dragInfo;

            // Assigning through DragEreaAdorner detaches any previous preview first.
            DragEreaAdorner = new DragAdorner(dragErea, dragContainer);
        }

        /// <summary>
        /// Walks visual parents from the element itself, so a marked element can be its own area.
        /// Throws ArgumentException when nothing up to the root is marked.
        /// </summary>
        private static FrameworkElement GetDragErea(UIElement uiElement)
        {
            DependencyObject current;
            DependencyObject parent = uiElement;
            var foundDragErea = false;
            if (uiElement == null)
            {
                return null;
            }
            do
            {
                current = parent;
                foundDragErea = GetIsDragErea(current);
                parent = VisualTreeHelper.GetParent(current);

            } while (parent != null && !foundDragErea);

            if (!foundDragErea)
            {
                throw new ArgumentException("Missing DragErea !!!");
            }

            // Null when the marked element is not a FrameworkElement.
            return current as FrameworkElement;
        }

        #endregion Methods

        #region Other Members

        /// <summary>
        /// Static, so only one drag is tracked at a time across all sources.
        /// </summary>
        private static DragInfo _dragInfo;

        private static DragAdorner _dragAdorner;

        /// <summary>
        /// Every set detaches the current preview before replacing it, so setting null removes the
        /// preview.
        /// </summary>
        private static DragAdorner DragEreaAdorner
        {
            get
            {
                return _dragAdorner;
            }
            set
            {
                if (_dragAdorner != null)
                {
                    _dragAdorner.Detatch();
                }
                _dragAdorner = value;
            }
        }

        #endregion
    }
}
