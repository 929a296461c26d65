using System.Linq;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <summary>Defines a shape and provides access to its properties</summary>
    public interface IShape
    {
        /// <summary>
        /// Both get and set are required, so implementers must allow the properties to be replaced.
        /// </summary>
        ShapeProperties ShapeProperties { get; set; }
    }
    /// <summary>Defines a service for reading shapes from an <see cref="Office.Core.Serialization.ReadContext"></see></summary>
    public interface IShapeReader
    {
        /// <summary>
        /// The result is typed IAnchored rather than IShape, so callers get the anchored content
        /// read from the context.
        /// </summary>
        IAnchored ReadContent(Office.Core.Serialization.ReadContext context);
    }
}
