/*
 * Link between one device definition and one decoding method definition.
 */
namespace Zalvetor.Physical.Chains.Domain
{
    public class DeviceDecodingMethodConnector : Entity
    {
        public virtual DeviceDefinition DeviceDefinition { get; set; }
        public virtual DecodingMethodDefinition DecodingMethodDefinition { get; set; }
    }
}
