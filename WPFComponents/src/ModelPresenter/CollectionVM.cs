/*
 * Provides a List<T> whose ToString writes each element's own ToString on its own line.
 * CollectionVM fixes the element type to ModelVM.
 */
using System.Collections.Generic;
using System.Text;

namespace WPFComponents.ModelPresenter
{
    public class CollectionVM<T> : List<T>
    {
        private List<T> _entries=new List<T>();

        public CollectionVM()
        {
            _entries = new List<T>();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Enumerates the list itself; an empty list returns an empty string.
            foreach (var t in this)
            {
                sb.AppendLine(t.ToString());
            }

            return sb.ToString();
        }
    }

    public class CollectionVM : CollectionVM<ModelVM>
    {
    }
}
