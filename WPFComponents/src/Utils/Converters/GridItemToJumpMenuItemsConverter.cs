/*
 * Turns a bound PAItemVM into context-menu entries, one per jump target, each labeled with the
 * target's name and running its Jump method when chosen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Data;
using Services.JumpService;
using WPFComponents.Properties;
using WPFComponents.Utils;
using WPFComponents.ViewModels;

namespace WPFComponents.Utils.Converters
{
    public class GridItemToJumpMenuItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<ContextMenuItemVM> jumpItems = new List<ContextMenuItemVM>();
            PAItemVM taggedIM = value as PAItemVM;
            // Values that are not a PAItemVM, and items without targets, produce an empty menu
            // list rather than null.
            if (taggedIM == null)
            {
                return jumpItems;
            }
            if (taggedIM.JumpTargets == null)
            {
                return jumpItems;
            }
            foreach (JumpTarget source in taggedIM.JumpTargets)
            {
                // The Action is bound to source.Jump, so each menu item stays tied to its own
                // target.
                jumpItems.Add(new ContextMenuItemVM(source.TargetName, new Action(source.Jump)));
            }
            return jumpItems;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
