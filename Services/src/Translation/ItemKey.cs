/*
 * Dictionary key naming one property of one item. Equality and hashing both use the item id and
 * the property name, so two keys built from the same pair find the same entry. A null property
 * name hashes as 0 and equals another null name.
 */
using System;

namespace Services.Translation
{
    public class ItemKey
    {
        public ItemKey(Guid itemId, String propertyName)
        {
            TargetItemId = itemId;
            PropertyName = propertyName;
        }

        public Guid TargetItemId { get; private set; }
        public String PropertyName { get; private set; }

        public override int GetHashCode()
        {
            return HashCodeHelper.CombineHashCodes(TargetItemId, PropertyName);
        }

        public override string ToString()
        {
            return TargetItemId + ": " + PropertyName;
        }

        public override bool Equals(object obj)
        {
            var otherItem = obj as ItemKey;
            bool otherEqual = otherItem != null &&
                otherItem.PropertyName == PropertyName &&
                otherItem.TargetItemId == TargetItemId;

            return otherEqual;
        }
    }
}
