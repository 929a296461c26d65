/*
 * Describes a contact photo model that has a name, a node-backed photo and a data field marked
 * obsolete. GetFields appends these three after the base model's fields, and only the name
 * identifies the photo.
 */
using System.Collections.Generic;
using Data.Fields;
using Data.Memory;

namespace Data.Models.ContactModels
{
    [ModelAttribute(true)]
    public class ContactPhoto : Model
    {
        public Field<string> Name { get; protected set; }

        public NodeField PhotoNode { get; protected set; }

        [System.Obsolete("Obsolete from version 3.7, use PhotoNode instead")]
        public DataField Data
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the fields of this model
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
            {
                yield return f;
            }

            yield return new KeyValuePair<string, IField>("Name", Name);
            // Data is still listed next to PhotoNode even though it is marked obsolete, so code
            // that walks the field list sees both.
            yield return new KeyValuePair<string, IField>("Data", Data);
            yield return new KeyValuePair<string, IField>("PhotoNode", PhotoNode);
        }

        #region Serialization

        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Identity rests on Name alone, so two photos with the same name count as one model
            // whatever their content.
            yield return new KeyValuePair<string, IField>("Name", Name);
        }

        #endregion
    }
}
