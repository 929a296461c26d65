/*
 * Immutable description of a search provider: its type plus display name, category and
 * description, all fixed by the constructor.
 */
namespace WPFComponents.DataDisplay.Hex.Search
{
    internal class SearchProviderDescriptor
    {
        public SearchProviderDescriptor(System.Type type, string name, string category, string description)
        {
            Type = type;
            Name = name;
            Category = category;
            Description = description;
        }

        public System.Type Type { get; private set; }

        public string Name { get; private set; }

        public string Category { get; private set; }

        public string Description { get; private set; }
    }
}
