/*
 * A decoding method subtype adding nothing beyond the base constructor's empty lists.
 */
namespace Zalvetor.Physical.Chains.Domain
{
    public class UserDefinedDecodingMethodDefinition : DecodingMethodDefinition
    {
        public UserDefinedDecodingMethodDefinition()
        {
        }
    }
}
