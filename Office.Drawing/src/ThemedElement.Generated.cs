using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <summary>Defines an element used for drawing that has a theme.</summary>
    public interface IThemedElement
    {
        Theme Theme { get; }
        /// <summary>
        /// Raised when the value returned by Theme changes, so listeners can re-read it.
        /// </summary>
        event EventHandler ThemeChanged;
    }
}
