/*
 * Declares the grid layout used for Journey models. It has four columns, an expand button, name,
 * source and a waypoint summary, with widths totalling 840. The button column always shows the
 * localized expand text. Clicking it on a row backed by a Journey opens that journey in a modal
 * dialog. The waypoint column turns its field value into text through the journey view model's
 * formatter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common.Resources;
using Components.TableView.Model;
using Data.Fields;
using Data.Models.LocationModels;
using Layouts;
using Presentation.ModelViewers.Journey;
using ViewModels;

namespace Presentation.DataBinding.Models.Layouts
{
  /// <summary>
  /// The attribute ties this layout to the Journey model type.
  /// </summary>
  [TableLayout(typeof(Journey))]
  class JourneyTableLayout : AbstractTableLayout
  {
    public JourneyTableLayout()
    {
      Columns.AddRange(new ColumnLayout[]
                         {
                           new ColumnLayout<Row>
                             { 
                               // This column's cell text comes from FormatClickButton, and its
                               // clicks go to ElementClicked.
                               Name = ColumnButton.Name, 
                               Caption = ResourceService.GetString("GlobalExpand"), 
                               Type = ColumnType.Button, 
                               Width = 60, 
                               ValueFormatter = FormatClickButton,
                               ColumnButtonClicked = ElementClicked
                             },
                           new ColumnLayout 
                             { 
                               Name = "Name", 
                               Caption = ResourceService.GetString("GlobalName"), 
                               Type = ColumnType.DisplayText,
                               Width = 180
                             },
                           new ColumnLayout 
                             {
                               Name = "Source",
                               Caption = ResourceService.GetString("GlobalSource"), 
                               Type = ColumnType.DisplayText,
                               Width = 180
                             },
                           new ColumnLayout
                             {
                               Name = "WayPoints",
                               Caption = ResourceService.GetString("JourneyWayPoints"),
                               Type = ColumnType.DisplayText,
                               Width = 420,
                               ValueFormatter = FormatWaypoints
                             }
                         });
    }

    /// <summary>
    /// Leaves text untouched when the value is null. Any value other than a MultiModelField of
    /// Location throws ArgumentException naming the value's type.
    /// </summary>
    private static void FormatWaypoints(object value, int multivalueindex, ref string text, ref string imagekey)
    {
      if (value != null)
      {
        if (value is MultiModelField<Location>)
        {
          var multiLocationField = (MultiModelField<Location>)value;
          text = JourneyVM.FormatWaypoints(multiLocationField);
        }
        else
        {
          throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a MultiModelField<Location>", value.GetType().Name), "value");
        }
      }
    }

    /// <summary>
    /// Yields the last count items in their original order. With five items and count 2, first is
    /// 3, so indices 3 and 4 come out. Count must lie between 0 and collection.Count, or the
    /// indexer is reached with an out-of-range index.
    /// </summary>
    private static IEnumerable<T> TakeLast<T>(IList<T> collection, int count)
    {
      int first = collection.Count - count;
      for (int i = first; i < first + count; i++)
      {
        yield return collection[i];
      }
    }

    /// <summary>
    /// Anything that is not a ModelRow holding a Journey is ignored. ShowDialog blocks until the
    /// dialog closes.
    /// </summary>
    private static void ElementClicked(object obj)
    {
      var row = obj as ModelRow;
      if (row != null)
      {
        var journey = row.Model as Journey;
        if (journey != null)
        {
          var dialog = new JourneyDialog
                         {
                           Journey = journey
                         };
          dialog.ShowDialog();
        }
      }
    }

    /// <summary>
    /// Ignores the cell value, so every row's button shows the same caption.
    /// </summary>
    private static void FormatClickButton(object value, int multiValueIndex, ref string text, ref string imageKey)
    {
      text = ResourceService.GetString("GlobalExpand");
    }
  }
}
