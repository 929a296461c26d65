/*
 * Model of a word with its locale and frequency, categorized by Locale. The three fields make up
 * both the unique set and, after the base fields, the rest of the field list. __repr__ returns
 * ToString, which this class does not override.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models
{
    [Model(false), CategorizeByProperties("Locale")]
    public class DictionaryWord : Model
    {
        public Field<string> Word { get; protected set; }
        public Field<string> Locale { get; protected set; }
        public Field<int> Frequency { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
           yield return new KeyValuePair<string, IField>("Word", Word);
           yield return new KeyValuePair<string, IField>("Locale", Locale);
           yield return new KeyValuePair<string, IField>("Frequency", Frequency);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Word", Word);
            yield return new KeyValuePair<string, IField>("Locale", Locale);
            yield return new KeyValuePair<string, IField>("Frequency", Frequency);
        }

        public override string __repr__()
        {
            return this.ToString();
        }
    }
}
