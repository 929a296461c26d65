/*
 * Carries one search hit: the item matched and, depending on the constructor, the field or
 * data-file field, field name, matched text and memory source.
 */
using Data.Fields;
using Data.Memory;

namespace Data.Models
{
    public class WPFSearchMatch
    {
        public WPFSearchMatch(object item, IField field, string fieldName, string matchString, MemoryRange source) :
            this(item, fieldName)
        {
            Field = field;
            MatchString = matchString;
            Source = source;
        }

        /// <summary>
        /// Sets DataFileField rather than Field, so Field stays null for this kind of match.
        /// </summary>
        public WPFSearchMatch(object item, DataFileField field, string fieldName, string matchString, MemoryRange source) :
            this(item, fieldName)
        {
            DataFileField = field;
            MatchString = matchString;
            Source = source;
        }

        /// <summary>
        /// Shared start of the two longer constructors.
        /// </summary>
        public WPFSearchMatch(object item, string fieldName = null)
        {
            Item = item;
            FieldName = fieldName;
        }

        /// <summary>
        /// Only Item and Field are set; FieldName, MatchString and Source stay null.
        /// </summary>
        public WPFSearchMatch(object item, IField field)
        {
            Item = item;
            Field = field;
        }

        public IField Field { get; private set; }
        public DataFileField DataFileField { get; private set; }
        public string MatchString { get; private set; }

        public object Item { get; private set; }
        public MemoryRange Source { get; private set; }
        public string FieldName { get; private set; }
    }
}
