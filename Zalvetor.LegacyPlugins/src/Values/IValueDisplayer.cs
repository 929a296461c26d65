/*
 * Contract for a display that refreshes from a byte buffer and a selection length.
 */
namespace Zalvetor.LegacyPlugins.Values
{
    public interface IValueDisplayer
    {
        void UpdateValue(byte[] buffer, int selectionLength);
    }
}
