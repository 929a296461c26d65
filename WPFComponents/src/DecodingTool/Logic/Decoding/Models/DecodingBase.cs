/*
 * Adds no members; decoding models inherit only DecodingObject's Id.
 */
namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    public class DecodingBase : DecodingObject
    {
    }
}
