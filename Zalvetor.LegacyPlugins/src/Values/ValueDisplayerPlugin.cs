namespace Zalvetor.LegacyPlugins.Values
{
    /// <summary>
    /// Keeps the bytes and selection length last given, for the value properties to read.
    /// </summary>
    public abstract class ValueDisplayerPlugin : IValueDisplayer
    {
        public void UpdateValue(byte[] buffer, int selectionLength)
        {
            Buffer = buffer;
            SelectionLength = selectionLength;
        }

        protected byte[] Buffer { get; private set; }
        protected int SelectionLength { get; private set; }
    }
}
