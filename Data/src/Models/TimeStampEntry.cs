/*
 * Pairs a timestamp with a category and, optionally, the memory range the value was read from.
 * Every constructor chains to the three-argument one, filling a missing source with null and a
 * missing category with Unknown. Both fields are listed after the base fields, and together they
 * identify the entry.
 */
using System.Collections.Generic;
using Data.Fields;
using Data.Memory;
using Utils.Types;

namespace Data.Models
{
    public class TimeStampEntry : Model
    {
        #region Fields

        public Field<TimeStampCategory> Category
        {
            get;
            protected set;
        }

        public Field<TimeStamp> Value
        {
            get;
            protected set;
        }
        #endregion

        #region Constructor

        public TimeStampEntry(TimeStamp value, MemoryRange valueSource, TimeStampCategory category)
        {
            Value.Value = value;
            // The source is attached to the Value field itself rather than kept as a separate
            // field.
            Value.Source = valueSource;
            Category.Value = category;
        }

        public TimeStampEntry(TimeStamp value, MemoryRange valueSource)
            :this(value, valueSource, TimeStampCategory.Unknown)
        {}

        public TimeStampEntry(TimeStamp value, TimeStampCategory category)
            : this(value, null, category)
        { }
        public TimeStampEntry(TimeStamp value)
            : this(value, null, TimeStampCategory.Unknown)
        { }
         /// <summary>
         /// Leaves the value null, so ToString then yields " (Unknown)", because a null argument
         /// formats as an empty string.
         /// </summary>
         public TimeStampEntry()
             :this(null, null, TimeStampCategory.Unknown)
        { }
        #endregion Constructor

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
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Value", Value);
        }

        #endregion

        #region Debug
        public override string ToString()
        {
            return string.Format("{0} ({1})", Value.Value, Category.Value);
        }

        /// <summary>
        /// A string representation for debug purposes
        /// </summary>
        /// <returns>Model String Representation</returns>
        public override string __repr__()
        {
            return this.ToString();
        }
        #endregion Debug

        #region Serialization

        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Category is part of identity, so the same timestamp under two categories gives two
            // distinct entries.
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Value", Value);
        }
        #endregion Serialization
    }
}
