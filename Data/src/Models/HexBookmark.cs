/*
 * Marks a range of bytes inside a memory source as a bookmark, keeping the source, offset, length,
 * a description, notes, an optional text value and display colors. The constructors store the
 * texts and then call Update, which rebuilds Content's source as a one-chunk range over the
 * bookmarked bytes and records the position fields. The longer constructors chain to the shorter
 * ones and add the colors and text value. Only the position serves as identity for serialization.
 */
using System.Collections.Generic;
using Data.Core;
using Data.Fields;
using Data.Memory;
using Utils;
using Utils.Streams;
using Color = System.Drawing.Color;

namespace Data.Models
{
    public class HexBookmark : Model
    {
        #region Fields

        public Field<string> Content
        {
            get;
            protected set;
        }

        public Field<MemoryRange> Source
        {
            get;
            protected set;
        }

        public Field<long> Offset
        {
            get;
            protected set;
        }

        public Field<long> Length
        {
            get;
            protected set;
        }

        public Field<string> Notes
        {
            get;
            protected set;
        }

        public Field<string> TextValue
        {
            get;
            protected set;
        }

        #endregion

        #region Model properties

        /// <summary>
        /// Get the fields of this model
        /// </summary>
        /// <returns>The fields of this model, keyed by name</returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("Content", Content);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Offset", Offset);
            yield return new KeyValuePair<string, IField>("Length", Length);
            yield return new KeyValuePair<string, IField>("Notes", Notes);
            yield return new KeyValuePair<string, IField>("TextValue", TextValue);
        }

        /// <summary>
        /// The colors are plain properties rather than fields, so GetFields leaves them out, and
        /// they keep their default empty color when one of the two shorter constructors is used.
        /// </summary>
        public Color BgColor { get; set; }
        public Color TextColor { get; set; }

        #endregion Model properties
        #region Serialization
        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Only the position identifies a bookmark, so two bookmarks over the same source,
            // offset and length match even when their notes or text differ.
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Offset", Offset);
            yield return new KeyValuePair<string, IField>("Length", Length);
        }
        #endregion

        #region Constructor

        public HexBookmark()
        {}
 
        public HexBookmark(string description, string notes, MemoryRange source, long offset, long length)
        {
            Notes.Value = notes;
            Content.Value = description;
            Update(source, offset, length);
        }

        public HexBookmark(string description, string notes, MemoryRange source, long offset, long length, Color bgColor, Color textColor)
            :this(description, notes, source, offset, length)
        {
            BgColor = bgColor;
            TextColor = textColor;
        }

        public HexBookmark(string description, string notes, MemoryRange source, long offset, long length, Color bgColor, Color textColor, string textValue):
            this(description, notes, source, offset, length, bgColor, textColor)
        {
            TextValue.Value = textValue;
        }
        
        #endregion

        #region Methods
        /// <summary>
        /// Builds the content range first and sets Offset, Length and Source afterwards. The
        /// previous content range is disposed unless it is already disposed, because each call
        /// replaces it with a new one.
        /// </summary>
        public void Update(MemoryRange source, long offset, long length)
        {
            // dispose pervious content before we create the new one
            if (Content.Source != null && !Content.Source.IsDisposed)
            {
                Content.Source.Dispose();
            }
            Content.Source = null;
            // The new range holds one chunk covering length bytes from offset within source and
            // takes source's owner. For offset 16 and length 8, it spans the 8 bytes that start 16
            // bytes into source.
            Content.Source = new MemoryRange(new[] { new Chunk(source, offset, length) }) { Owner = source.Owner };
            Offset.Value = offset;
            Length.Value = length;
            Source.Value = source;
        }

        public void Update(MemoryRange source, long offset, long length, string textValue)
        {
            this.Update(source, offset, length);
            TextValue.Value = textValue;
        }
        #endregion
    }
}
