/*
 * Holds one result row as column name to value pairs and prints it as {id: 1, name: x}.
 */
using System.Collections.Generic;
using System.Linq;

namespace SQliteTools
{
    public class SQliteRow : Dictionary<string, object>
    {
        public override string ToString()
        {
            return string.Format("{{{0}}}", string.Join(", ", this.Select(pair => string.Format("{0}: {1}", pair.Key, pair.Value)).ToArray()));
        }
    }
}
