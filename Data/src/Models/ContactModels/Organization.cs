/*
 * Organization is an inner model holding a name and a position. GetFields reports both after the
 * base fields, GetUniqueFields reports both without them, and ToString joins them for display.
 */
using System.Collections.Generic;
using Data.Fields;

namespace Data.Models.ContactModels
{
    [Model(true)]
    public class Organization : Model
    {
        public Field<string> Name { get; protected set; }
        public Field<string> Position { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields()) yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Position", Position);
        }

        public override string ToString()
        {
            // An empty Name gives an empty start. Name "Acme" with Position "CEO" gives "Acme
            // (CEO)", while Position alone gives " (CEO)" with a leading space.
            var s = Name.HasContent ? Name.Value : "";
            if (Position.HasContent) s += string.Format(" ({0})", Position.Value);
            return s;
        }


        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Position", Position);
        }
    }
}
