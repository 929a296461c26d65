/*
 * SIMData is an outer model for one entry made of a name, a value and a category, grouped by the
 * Category property named in its CategorizeByProperties attribute. GetFields reports the three
 * after the base fields, and GetUniqueFields reports the same three without the base fields.
 */
using System.Collections.Generic;
using Data.Fields;

namespace Data.Models.TelephonyModels
{
    [Model(false)]
    [CategorizeByProperties("Category")]
    public class SIMData : Model
    {
        public Field<string> Name { get; protected set; }
        public Field<string> Value { get; protected set; }
        public Field<string> Category { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields()) yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Category", Category);
        }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Category", Category);
        }
    }
}
