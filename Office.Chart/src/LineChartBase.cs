/*
 * Holds the state shared by line-style charts: a lazily created series collection, data labels,
 * drop lines, a grouping and a vary-colors flag. Each property setter raises a change
 * notification. Subclasses call ReadXmlBase and WriteXmlBase to move this state to and from chart
 * XML in a fixed order: grouping, varyColors, series, dLbls, dropLines. The grouping decides which
 * display-information object GetDisplayInformation builds. Categories falls back on that object's
 * count to make default category labels when the first series has none.
 */
using System;
using System.Collections.ObjectModel;
using Office.Chart.Internals;
using Office.Core.Serialization;

namespace Office.Chart
{
  public abstract class LineChartBase : ChartBase, IDataLabelsOwner
  {
    private ObservableCollection<LineSeries> _series;
    private DataLabels dlbls;
    private ChartLines dropLines;
    private Grouping grouping;
    private bool varyColors;

    public DataSource Categories
    {
      get
      {
        // Categories come from the first series only, so categories on later series are ignored
        // here, and an empty Series gives null.
        if (Series.Count == 0)
        {
          return null;
        }
        var ls = Series[0];
        DataSource categories = ls.Categories;
        if (categories == null)
        {
          // With no categories on the first series, a string literal is generated, sized from the
          // display information's count. This path throws NotSupportedException if Grouping is not
          // Standard, Stacked or PercentStacked.
          int count = GetDisplayInformation().Count;
          return StringLiteral.NewStringLiteral(1, count);
        }
        return categories;
      }
    }

    public ChartLines DropLines
    {
      get { return dropLines; }
      set
      {
        dropLines = value;
        NotifyPropertyChanged("DropLines");
      }
    }

    public DataLabels DataLabels
    {
      get { return dlbls; }
      set
      {
        dlbls = value;
        NotifyPropertyChanged("DataLabels");
      }
    }

    public ObservableCollection<LineSeries> Series
    {
      get
      {
        // The collection is created on first access, so Series never returns null.
        if (_series == null)
        {
          _series = CreateSeriesCollection<LineSeries>();
        }
        return _series;
      }
    }

    public Grouping Grouping
    {
      get { return grouping; }
      set
      {
        grouping = value;
        NotifyPropertyChanged("Grouping");
      }
    }


    public bool VaryColors
    {
      get { return varyColors; }
      set
      {
        varyColors = value;
        NotifyPropertyChanged("VaryColors");
      }
    }

    protected void ReadXmlBase(ReadContext context)
    {
      context.PassAttributes();
      Grouping = context.ReadElementEnumAttribute<Grouping>("grouping", "val");
      // Assigns the field directly, so unlike Grouping no VaryColors change notification is raised
      // while reading.
      varyColors = ChartHelper.ReadVaryColors(context);

      // Existing series are dropped first. Then each consecutive "ser" element is read and
      // appended in document order, and the loop stops at the first element with another name.
      Series.Clear();
      while (context.ReaderLocalName == "ser")
      {
        var ls = new LineSeries();
        ls.ReadXmlCore(context);
        Series.Add(ls);
      }

      DataLabels = context.ReadOptionalElement<DataLabels>("dLbls");

      DropLines = context.ReadOptionalElementAs<ChartLines>("dropLines");
    }

    protected void WriteXmlBase(WriteContext context)
    {

      // Keep this sequence in step with ReadXmlBase, which expects grouping, varyColors, the
      // series, dLbls and then dropLines.
      context.WriteElementEnumAttribute("grouping", "val", Grouping);
      ChartHelper.WriteVaryColors(context, VaryColors);

      foreach (LineSeries ls in Series)
      {
        context.WriteElement(ls);
      }

      context.WriteOptionalElement(DataLabels);

      context.WriteOptionalElementAs(DropLines, "dropLines");
    }

    internal INumericChartDisplayInformation GetDisplayInformation()
    {
      // A grouping outside the three handled cases throws NotSupportedException, and Categories
      // relies on this method as well.
      switch (Grouping)
      {
        case Grouping.Standard:
          return new ClusteredDisplayInformation(Series);
        case Grouping.Stacked:
          return new StackedDisplayInformation(Series);
        case Grouping.PercentStacked:
          return new PercentStackedDisplayInformation(Series);
        default:
          throw new NotSupportedException();
      }
    }
  }
}
