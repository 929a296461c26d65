// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text.Tagging
{
    /// <summary>
    /// A tag that gives a range of text a classification.
    /// </summary>
    public interface IClassificationTag
    {
        IClassificationType ClassificationType { get; }
    }
}
