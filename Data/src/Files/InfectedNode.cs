/*
 * Wraps a node with malware information and gives it an identity key that reuses the node's hash
 * under its own entity type.
 */
using System;
using BitDefenderWrapper;
using Data.EntityKey;

namespace Data.Files
{
    public class InfectedNode : IUniqueInfo
    {
        /// <summary>
        /// Each instance gets a fresh id, so two wrappers of the same node have different ids.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public InfectedNode(Node node, MalwareInfo malwareInformation)
        {
            Node = node;
            MalwareInformation = malwareInformation;
        }

        public Guid Id
        {
            get { return _id; }
        }

        public EntityKey.EntityKey GetEntityKey()
        {
            var nodeKey = new EntityKey.EntityKey(this);
            var ourNodeKey = Node.GetEntityKey();
            nodeKey.HashCode = ourNodeKey.HashCode;
            return nodeKey;
        }

        /// <summary>
        /// Compares only the session type's class, the deleted state and the hash; inner keys and
        /// the carved flag are ignored.
        /// </summary>
        public bool EqualsByKey(EntityKey.EntityKey key)
        {
            var nodeKey = GetEntityKey();
            if (nodeKey.Type.GetType() != key.Type.GetType() ||
                nodeKey.DeletedState != key.DeletedState ||
                nodeKey.HashCode != key.HashCode)
                return false;

            return true;
        }

        public Node Node { get; private set; }

        public MalwareInfo MalwareInformation { get; private set; }
    }
}
