using System.Diagnostics.CodeAnalysis;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a base class for expressions definitions.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1005")]
    public abstract class DecodingExpressionDefinition : DecodingObject
    {
    }
}
