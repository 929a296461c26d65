/*
 * Describes an image element by its path, optional size and background color, and supplies the
 * element identity and page placement that IElement requires; it has no related data fields.
 */
using System.Collections.Generic;
using System.Drawing;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Specialized
{
    public class ImageSrc : IElement
    {
        public string Path { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string AbsolutePath { get; set; }

        public Color BackgroundColor { get; set; }

        /// <summary>
        /// A width or height of 0 is what the shorter constructors pass when no size is given.
        /// </summary>
        public ImageSrc(string path) : this(path, 0, 0) { }

        public ImageSrc(string path, int width) : this(path, width, 0) { }

        /// <summary>
        /// Without a separate full path, the given path is stored as both Path and AbsolutePath.
        /// </summary>
        public ImageSrc(string path, int width, int height) : this(path, path, width, height) { }

        public ImageSrc(string path, string fullPath, int width, int height)
        {
            AbsolutePath = fullPath;
            Path = path;
            Width = width;
            Height = height;
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Content is the Path value, not AbsolutePath.
        /// </summary>
        public object Content { get { return Path; } }

        #region IElement

        public string Id { get; set; }

        public int PageIndex { get; set; }

        public string PageName { get; set; }

        public int Tabbing { get; set; }

        /// <summary>
        /// Enumerates nothing, while RelatedFields returns null rather than an empty set.
        /// </summary>
        public IEnumerable<IField> GetAllRelatedFields() { yield break; }

        public HashSet<IField> RelatedFields { get { return null; } }

        #endregion
    }
}
