/*
 * An empty class whose type TypeGroupingHelper uses to group camera ManualEvidence items.
 */
namespace Data
{
    public class CameraEvidence
    {
    }
}
