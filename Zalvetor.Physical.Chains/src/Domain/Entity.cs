/*
 * Base for mapped domain types, giving each a long identifier.
 */
namespace Zalvetor.Physical.Chains.Domain
{
    public abstract class Entity
    {
        public virtual long Id { get; set; }
    }
}
