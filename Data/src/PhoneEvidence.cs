/*
 * An empty class whose type TypeGroupingHelper uses to group every non-camera ManualEvidence item.
 */
namespace Data
{
    public class PhoneEvidence
    {
    }
}
