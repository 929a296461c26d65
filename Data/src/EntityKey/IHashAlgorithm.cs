/*
 * Hashes byte arrays to 32-bit values; the seeded variant adds a seed argument.
 */
namespace Data.EntityKey
{
    public interface IHashAlgorithm
    {
        uint Hash(byte[] data);
    }

    public interface ISeededHashAlgorithm : IHashAlgorithm
    {
        uint Hash(byte[] data, uint seed);
    }
}
