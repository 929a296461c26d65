/*
 * Root of the decoding models, holding just a settable string Id.
 */
namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    public class DecodingObject
    {
        public string Id { get; set; }
    }
}
