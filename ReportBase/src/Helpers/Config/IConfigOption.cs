namespace Helpers.Config
{
    /// <summary>
    /// A report option as the settings pages show it: its caption and description, the key its
    /// saved default is stored under (an empty key marks an option saved by caption, the old
    /// form), and its value.
    /// </summary>
    public interface IConfigOption
    {
        string Name { get; }

        string DbKey { get; }

        string Description { get; }

        object Value { get; set; }
    }
}
