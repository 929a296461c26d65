/*
 * Pairs a settable text key with a read-only report element value.
 */
namespace Reports.NewDocumentReport.Elements.Grids
{
    public interface IPair
    {
        string Key { get; set; }
        IElement Value { get; }
    }
}
