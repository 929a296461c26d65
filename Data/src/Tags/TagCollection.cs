/*
 * An observable set of tag strings that belongs to one node, with a flag for disabling tags.
 */
namespace Data.Tags
{
    using System.Text;
    using Data.Files;
    using Utils.Collections;

    public class TagCollection : ObservableSet<string>
    {
        public TagCollection(Node owner)
        {
            Owner = owner;
        }

        public Node Owner { get; private set; }

        public bool DisableTags { get; set; }

        /// <summary>
        /// Writes each tag on its own line, so the result ends with a line break, or is empty when
        /// there are no tags.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            foreach (var tag in this)
            {
                stringBuilder.AppendLine(tag);
            }

            return stringBuilder.ToString();
        }
    }
}
