namespace Office.Chart
{
    /// <summary>
    /// Marks the chart types drawn in three dimensions; a chart area holding one of them has a
    /// 3D view.
    /// </summary>
    public interface I3DChart
    {
    }
}
