/*
 * Builds an identity key for an entity object. The constructor sorts the owner's runtime type into
 * a session type, and callers set HashCode and add nested keys afterwards. Equality and hashing
 * combine the type, deleted state, carved flag, hash and inner keys, so keys built for different
 * objects match when those values agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Data.Analytics;
using Data.Core;
using Data.Files;
using Data.Models;

namespace Data.EntityKey
{
    [Serializable]
    public class EntityKey : IEquatable<EntityKey>
    {
        /// <summary>
        /// Owner is left out of serialization, so a deserialized key has a null Owner and keeps
        /// only its classified Type.
        /// </summary>
        [NonSerialized]
        public object Owner;

        public EntityKey(object owner, string deletedState = "Unknown", string fieldName = null, bool isCarved = false)
        {
            Owner = owner;
            FieldName = fieldName;
            DeletedState = deletedState;
            IsCarved = isCarved;
            InnerEntityKeys = new List<EntityKey>();

            // Runs after every field is set. It reads only the owner's runtime type and, for Node,
            // its carved flag, and it throws NullReferenceException if owner is null.
            SetSessionTypeFromEntity(owner);
        }

        public string FieldName { get; set; }

        public int CountIntacted { get; set; }

        public SessionObjectType Type { get; private set; }

        public bool IsCarved { get; set; }

        public string DeletedState { get; set; }

        public UInt32 HashCode { get; set; }

        public List<EntityKey> InnerEntityKeys { get; set; }

         /// <summary>
         /// FieldName and CountIntacted take no part in equality, and inner keys must match
         /// pairwise in the same order.
         /// </summary>
         public bool Equals(EntityKey other)
         {
             if (!Type.Equals(other.Type))
                 return false;

             if (DeletedState != other.DeletedState)
                 return false;

             if (IsCarved != other.IsCarved)
                 return false;

             if (HashCode != other.HashCode)
                 return false;

             if (InnerEntityKeys.Count != other.InnerEntityKeys.Count)
                 return false;

             if (InnerEntityKeys.Count == 0)
                 return true;

             for (int i = 0; i < InnerEntityKeys.Count; i++)
             {
                 if (!InnerEntityKeys[i].Equals(other.InnerEntityKeys[i]))
                     return false;
             }
             return true;
         }

        /// <summary>
        /// XORs the stored hash with each inner key's hash, recursively. For example, HashCode 5
        /// with one inner key hashing to 3 gives 5 ^ 3 = 6. XOR ignores order, so keys that differ
        /// only in inner-key order share a hash but are not Equal.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = (int)HashCode;
            foreach (EntityKey innerEntityKey in InnerEntityKeys)
            {
                hashCode = hashCode ^ innerEntityKey.GetHashCode();
            }

            return hashCode; 
        }

        /// <summary>
        /// Model and IAnalyticsType subclasses are matched by assignability, and the other known
        /// types only by exact type. Any other type, including a subclass of Node, becomes a
        /// multi-field type named after its class.
        /// </summary>
        private void SetSessionTypeFromEntity(object entity)
        {
            var entityType = entity.GetType();
            if (typeof (Model).IsAssignableFrom(entityType))
            {
                ModelType modelType;
                // The model's class name must match a ModelType member, ignoring case.
                if (Enum.TryParse(entityType.Name, true, out modelType))
                {
                    Type = new SessionModelType {ModelType = modelType};
                    return;
                }
            }
            else if (typeof (IAnalyticsType).IsAssignableFrom(entityType))
            {
                AnalyticsActivityType analyticsActivityType;
                if (Enum.TryParse(entityType.Name, true, out analyticsActivityType))
                {
                    Type = new SessionAnalyticsType {AnalyticsType = analyticsActivityType};
                    return;
                }

                // Reached when the class name is not an AnalyticsActivityType member.
                // AnalyticsActivityOther instances map to their own member, and all others map to
                // Unknown.
                var entityVal = entity as AnalyticsActivityOther;
                if (entityVal != null)
                {
                    Type = new SessionAnalyticsType {AnalyticsType = AnalyticsActivityType.AnalyticsActivityOther};
                    return;
                }

                Type = new SessionAnalyticsType {AnalyticsType = AnalyticsActivityType.Unknown};
                return;
            }
            else if (entityType == typeof (EntityBookmark))
            {
                Type = new SessionEntityBookmarkType();
                return;
            }
            else if (entityType == typeof (MetaDataField))
            {
                Type = new SessionMetaDataFieldType();
                return;    
            }
            else if (entityType == typeof (Node))
            {
                var entityValue = entity as Node;
                if (entityValue != null)
                {
                    // Copies the node's carved flag into the session type.
                    Type = new SessionNodeType{IsCarved = entityValue.IsCarved};
                    return;
                }
            }
            else if (entityType == typeof(InfectedNode))
            {
                var entityValue = entity as InfectedNode;
                if (entityValue != null)
                {
                    Type = new SessionInfectedNodeType();
                    return;
                }
            }
            else
            {
                Type = new SessionMultiFieldType {TypeName = entityType.Name};
            }
        }
    }
}
