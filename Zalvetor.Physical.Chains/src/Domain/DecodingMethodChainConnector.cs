/*
 * Link between one decoding method and one chain, with IsUserAdded recording the AddChain flag.
 */
namespace Zalvetor.Physical.Chains.Domain
{
    public class DecodingMethodChainConnector : Entity
    {
        public virtual DecodingMethodDefinition DecodingMethod { get; set; }
        public virtual ChainDefinition ChainDefinition { get; set; }
        public virtual bool IsUserAdded { get; set; }
    }
}
