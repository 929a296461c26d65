// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// A class of text (keyword, comment, output...) that a highlighting style can be given to.
    /// </summary>
    public interface IClassificationType : IKeyedObject
    {
    }
}
