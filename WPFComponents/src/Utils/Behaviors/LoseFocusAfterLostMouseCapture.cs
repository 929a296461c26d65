/*
 * Clears keyboard focus whenever a ToggleButton in a ToolBar loses mouse capture. Only items whose
 * exact type is ToggleButton count; the GetType check skips subclasses. OnAttached hooks the items
 * present at that time. Each LayoutUpdated then hooks newly added buttons and unhooks removed
 * ones, tracked through weak references in _items.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Collections.Generic;

namespace WPFComponents.Utils.Behaviors
{
    public class LoseFocusAfterLostMouseCapture : Behavior<ToolBar>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.LayoutUpdated += AssociatedObjectLayoutUpdated;

            foreach (var toggleButton in AssociatedObject.Items.OfType<ToggleButton>().Where(x => x.GetType() == typeof(ToggleButton)))
            {
                toggleButton.LostMouseCapture += OnLostMouseCapture;
            }
        }

        /// <summary>
        /// WeakReference compares by reference, so membership is tested by matching Target rather
        /// than with Contains.
        /// </summary>
        private HashSet<WeakReference> _items = new HashSet<WeakReference>();
        private void AssociatedObjectLayoutUpdated(object sender, EventArgs e)
        {
            foreach (var toggleButton in AssociatedObject.Items.OfType<ToggleButton>().Where(x => x.GetType() == typeof(ToggleButton)))
            {
                object innerItem = toggleButton;
                if (!_items.Any(i => i.Target == innerItem))
                {
                    _items.Add(new WeakReference(toggleButton));
                    toggleButton.LostMouseCapture += OnLostMouseCapture;
                }
            }

            // Iterates a copy because entries are removed inside the loop; an entry whose button
            // was collected has a null Target and stays in the set.
            foreach (var item in _items.ToArray())
            {
                var button = item.Target as ToggleButton;
                if (button != null && !AssociatedObject.Items.Contains(item.Target))
                {
                    button.LostMouseCapture -= OnLostMouseCapture;
                    _items.Remove(item);
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
      
            AssociatedObject.LayoutUpdated -= AssociatedObjectLayoutUpdated;
          
            // Unhooks only the buttons still in Items; the layout pass has already unhooked
            // removed ones.
            foreach (var toggleButton in AssociatedObject.Items.OfType<ToggleButton>().Where(x => x.GetType() == typeof(ToggleButton)))
            {
                toggleButton.LostMouseCapture -= OnLostMouseCapture;
            }
        }

        private static void OnLostMouseCapture(object sender, EventArgs e)
        {
            // Leaves no element with keyboard focus, whichever button lost capture.
            Keyboard.ClearFocus();
        }
    }
}
