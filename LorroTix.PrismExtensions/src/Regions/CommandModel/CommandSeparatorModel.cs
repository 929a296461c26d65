/*
 * A separator entry in a command list. Writes to its title, hint, description and icon are
 * ignored, so only SortingHint and IsVisible vary. CommandGroupModel calls HandleSeparators after
 * each sort, and that call hides a separator that ends up first in its list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  public sealed class CommandSeparatorModel : CommandModelBase
  {
    /// <summary>
    /// Title and SeparatorTitle both return this shared value, and the Title setter ignores writes.
    /// </summary>
    private static readonly object _separatorTitle;
    private bool _isVisible = true;
    public CommandSeparatorModel()
    {
    }
    public CommandSeparatorModel(string sortingHint)
    {
      SortingHint = sortingHint;
    }
    public override object Title
    {
      get
      {
        return _separatorTitle;
      }
      set
      {
      }
    }
    public override object Hint
    {
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }
    public override string Description
    {
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }
    public override ImageInfo LargeIcon
    {
      get
      {
        return null;
      }
      set
      {
      }
    }
    /// <summary>
    /// ConstructorArgument lets XAML serialization map this property to the one-argument
    /// constructor.
    /// </summary>
    [ConstructorArgument("sortingHint")]
    public override string SortingHint
    {
      get
      {
        return base.SortingHint;
      }
      set
      {
        base.SortingHint = value;
      }
    }
    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        // The notification is raised only on a real change, so repeated passes of HandleSeparators
        // stay quiet.
        if (_isVisible != value)
        {
          _isVisible = value;
          RaisePropertyChanged("IsVisible");
        }
      }
    }
    public static object SeparatorTitle
    {
      get { return _separatorTitle; }
    }
    /// <summary>
    /// Shows every separator except one at index 0. Example: [separator, A, separator, B] leaves
    /// the first separator hidden and the second visible. With the recursion flag set, the lists of
    /// nested groups are handled the same way.
    /// </summary>
    internal static void HandleSeparators(IList<CommandModelBase> commandList, bool recuresiveOperation)
    {
      for (var i = 0; i < commandList.Count; ++i)
      {
        var item = commandList[i];
        if (item is CommandSeparatorModel)
          ((CommandSeparatorModel)item).IsVisible = i > 0;
        else if (recuresiveOperation && item is CommandGroupModel)
          HandleSeparators(((CommandGroupModel)item).EditableItemsList, true);
      }
    }
  }
}
